/*
 * Keeps one live instance of each of three particle prefabs, created in Awake from Resources and
 * parked at (1000, 1000, 1000). Generate moves the shared instance for the requested type to a
 * position and plays it, so a second call for the same type relocates that effect rather than
 * adding another. Types without a case fall back to the water jet.
 */
using UnityEngine;
using UnityEngine.UI;

public class GenPart : MonoBehaviour
{
    public static GenPart instance;                    //Statiuc instance of GenPart which allows it to be accessed by any other script.
    public static GameObject waterJet, smokeBulk, smokeBulkItems;

    void Awake()
    {
        instance = this;

        GameObject o = Resources.Load("Particles/WaterJet") as GameObject;
        waterJet = Instantiate(o, new Vector3(1000, 1000, 1000), o.transform.rotation) as GameObject;


        GameObject o2 = Resources.Load("Particles/SmokeBulk") as GameObject;
        smokeBulk = Instantiate(o2, new Vector3(1000, 1000, 1000), o2.transform.rotation) as GameObject;

        GameObject o3 = Resources.Load("Particles/SmokeBulkItems") as GameObject;
        smokeBulkItems = Instantiate(o3, new Vector3(1000, 1000, 1000), o3.transform.rotation) as GameObject;
    }

    public static void Generate(Vector3 position, ParticleType particule)
    {
        GameObject obj ; 

        switch (particule)
        {
            case ParticleType.WATERJET:
                obj = waterJet;
                break;
            case ParticleType.SMOKEBULK:
                obj = smokeBulk;
                break;
            case ParticleType.SMOKEBULKITEMS:
                obj = smokeBulkItems;
                break;
            default:
                obj =waterJet;
                break;
        }

        obj.transform.position = position;
            
        // The ParticleSystem is looked up on the instance's root object.
        obj.GetComponent<ParticleSystem>().Play();

    }

}
