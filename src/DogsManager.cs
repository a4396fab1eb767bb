/*
 * Spawns dogs from the pool under this transform and removes them again, keeping AnimalsManager's
 * dictionary counts in step. Each new dog is placed at a random point in the animal area, started
 * within topLeft and bottomRight, and reported to the mission manager.
 */
using UnityEngine;

public class DogsManager : MonoBehaviour
{
    public Mapper mapper;
    public Transform topLeft, bottomRight;


    public void initdog(DogType dogType, bool withSmoke = true, bool withSound = true)
    {
        DogObject dogObject = new DogObject(dogType);
        mapper.animalsManager.AddAnimal(dogObject);
        GameObject prefab = mapper.GetPrefabByDogType(dogType);
        Vector3 pos = mapper.animalArea.RandomizePosition();
        GameObject dog = ObjectPool.Instance.PopFromPool(prefab, false, true, transform);
        dog.transform.SetParent(transform);
        dog.transform.localScale = prefab.transform.localScale;
        dog.transform.localPosition = pos;
        dog.GetComponent<DogScript>().Go(topLeft, bottomRight);

        mapper.missionManager.ActionDone(MissionAction.Have, (int)dogType, 1);

        if (withSmoke)
        {
            GenPart.Generate(dog.transform.position, ParticleType.SMOKEBULK);
        }
    }

    public void RemoveDogsGameObjects(AnimalObject item, int number)
    {
        int removedDogsCount = 0;
        int iterater = 0;
        while (iterater < transform.childCount && removedDogsCount < number)
        {
            // Every child is expected to carry a DogScript. On a match the index is not advanced,
            // so the same child position is checked again on the next pass.
            if (item.type == (int)transform.GetChild(iterater).GetComponent<DogScript>().dogType)
            {
                // Die is called before the object goes back to the pool, and the count is lowered
                // through AnimalsManager.RemoveAnimal.
                transform.GetChild(iterater).GetComponent<DogScript>().Die();
                ObjectPool.Instance.PushToPool(transform.GetChild(iterater).gameObject, true, mapper.pool);
                mapper.animalsManager.RemoveAnimal(item);
                removedDogsCount++;
            }
            else iterater++;
        }
    }

    public void initAnimals(DogType dogy, int qu)
    {
        for (int i = 0; i < qu; i++)
        {
            initdog(dogy, false, false);
        }
    }
}
