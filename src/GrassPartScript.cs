/*
 * One bite-sized piece of a grass patch. It holds its remaining life, swaps its sprite as it is
 * eaten, and tells its parent GrassScript when it is claimed, released or used up.
 */
using UnityEngine;

public class GrassPartScript : MonoBehaviour, IConsumableGrass
{
    Mapper mapper;

    public float maxLife;
    public float lifeLeft;
    public bool active;
    public SpriteRenderer grassSprite;


    AnimalsManager animalsManager;
    GrassScript grassParent;
    public bool TragetedByAnimal;
    /// <summary>
    /// The setter passes every assignment on to the parent's claim count, including a repeat of the
    /// same value. The parent keeps that count between 0 and its number of children.
    /// </summary>
    public bool tragetedByAnimal
    {
        get { return TragetedByAnimal; }
        set
        {
            TragetedByAnimal = value;
            grassParent.targettingChild(value);
        }
    }

    void Awake()
    {
        mapper = Camera.main.GetComponent<Mapper>();
        grassParent = transform.parent.GetComponent<GrassScript>();
    }


    public Vector3 GetInheritedLocalPosition()
    {
        return transform.position;
    }

    /// <summary>
    /// Returns false only when the part is already inactive. The bite that takes life to zero or
    /// below still returns true, hides the part and tells the parent.
    /// </summary>
    public bool ConsumeGrass(float ammount)
    {
        if (!active)
        {
            return false;
        }

        lifeLeft -= ammount;
        if (lifeLeft <= 0)
        {
            active = false;
            gameObject.SetActive(false);
            transform.parent.GetComponent<GrassScript>().GrassPartConsumed();

            return true;
        }
        // not sure if that the best idea but it worked :D
        int spriteStep = Mathf.CeilToInt(lifeLeft / maxLife * mapper.grassSpritesArray.Length);
        grassSprite.sprite = mapper.GetSpriteByGrassLevel(spriteStep);
        return true;
    }

    public void Init()
    {

        lifeLeft = maxLife;
        active = true;
        // A fresh part shows the top sprite level, which is the length of the sprite array.
        grassSprite.sprite = mapper.GetSpriteByGrassLevel(mapper.grassSpritesArray.Length);

        gameObject.SetActive(true);
        tragetedByAnimal = false;
    }
}
