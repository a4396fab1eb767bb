/*
 * Polls the mouse every frame and turns presses on the 2D scene into game actions. While the left
 * button is held and no fade is running, ClickEvent finds all colliders under the pointer.
 * Collectable items are collected on every held frame and birds only on the press frame, and a
 * failed collection alerts the warehouse. If nothing collectable was hit, a fresh press acts on
 * the first collider returned. The grass collider spawns grass and a custom button invokes its
 * OnClick, while grass, grass collider or button all clear the building awaiting upgrade
 * confirmation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ClickManager : MonoBehaviour
{
    private Mapper mapper;
    private GrassManagerScript grassManagerScript;
    private CollectableItemsManager collectableItemsManager;
    public itemCollector itemCollector;
    
    void Awake()
    {
        mapper = Camera.main.GetComponent<Mapper>();
        grassManagerScript = mapper.grassManagerScript;
        collectableItemsManager = mapper.collectableItemsManager;

        // Started in Awake, this polling loop runs for the lifetime of the component.
        StartCoroutine(ClickListen());
    }
    private IEnumerator ClickListen()
    {
        while (true)
        {
            if (Input.GetMouseButton(0) && !Fade.fadeActive)
            {
                ClickEvent();
            }
            yield return null;
        }
    }

    public void ClickEvent()
    {
        bool touchedCollectableItems = false;
        bool touchedGrass = false;
        bool touchedIsDescendent = false;
        GameObject touchedButton = null;

        Vector3 mousePos = Input.mousePosition;
        // z sets the distance from the camera at which ScreenToWorldPoint places the world point.
        mousePos.z = 5;
        Vector2 clicPos = Camera.main.ScreenToWorldPoint(mousePos);
        var touchedObjects = Physics2D.OverlapPointAll(clicPos);

        if(touchedObjects.Length > 0)
        {
            foreach (var obj in touchedObjects)
            {
                if (obj.gameObject.CompareTag("Collectable"))
                {
                    touchedCollectableItems = true;
                    
                    if (obj.GetComponent<BirdScript>())
                    {
                        if(Input.GetMouseButtonDown(0))
                        {
                            if (!collectableItemsManager.CollectItem(obj.gameObject))
                            {
                                // CollectItem returns false when the item's Collect refuses it,
                                // and the warehouse is then asked to draw attention.
                                mapper.warehouseScript.NoticeMeSenpai();
                            }
                        }
                    }
                    else
                    {
                        if(!collectableItemsManager.CollectItem(obj.gameObject))
                        {
                            mapper.warehouseScript.NoticeMeSenpai();
                        }
                    }
                }
            }

            if (!touchedCollectableItems && Input.GetMouseButtonDown(0))
            {
                // Only touchedObjects[0] is checked here, so the result depends on the order in
                // which Physics2D.OverlapPointAll returns colliders.
                if(touchedObjects[0].gameObject.CompareTag("Grass"))
                {
                    touchedGrass = true;
                    mapper.gameManager.ConfirmingUPBuilding = null;
                }
                else if(touchedObjects[0].gameObject.name.Equals("GrassCollider"))
                {
                    touchedIsDescendent = true;
                    mapper.gameManager.ConfirmingUPBuilding = null;
                }
                else if(touchedObjects[0].gameObject.CompareTag("CustomButton"))
                {
                    touchedButton = touchedObjects[0].gameObject;
                    mapper.gameManager.ConfirmingUPBuilding = null;
                }
            }
        }


        if (touchedCollectableItems)
        {
        }
        else if (touchedIsDescendent)
        {
            if (!touchedGrass)
            {
                // Grass is placed from the screen-space mouse position, not from the converted
                // world point.
                grassManagerScript.initGrass(Input.mousePosition);
            }
        }
        else if (touchedButton != null)
        {
            OnClick tb = touchedButton.GetComponent<OnClick>();
            if (tb != null)
            {
                tb.InvokeClick();
            }
            else
            {
                Debug.LogError("No OnClick script on " + touchedButton.name);
            }
        }
    }
}
