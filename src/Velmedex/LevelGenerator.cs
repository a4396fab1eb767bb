/*
 * Edits a level's configuration through UI fields and stores it as indented JSON with Newtonsoft.
 * Save collects each section through a Get helper into a Stage and writes it to
 * Assets/Resources/Config/Level<N>.txt, with N from GlobalScript.Instance.levelNumber. Load reads
 * the same level back as a Resources text asset, and ShowConfig fills the fields from it. batLevel
 * and batMaxLevel are indexed by slot: 0 to 5 are the regular buildings, 6 warehouse, 7 waterwell,
 * 8 transporter and 9 shop, and a max level above 0 is what includes a slot. Text that does not
 * parse as an integer is stored as 0.
 */
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;
using Velmedex;
using System.IO;

namespace Velmedex
{
    /// <summary>
    /// Plain data container whose public fields become the JSON keys written by Save and read by
    /// Load.
    /// </summary>
    public class Stage
    {
        public StatBatiment[] buildings;
        public StatBtimentFix waterwell, warehouse, transporter, shop;
        public int[] shopItems;
        public int[] birds;
        public Mission[] missions;
        public Animal[] initAnimals;
        public int initialGold;
        /// <summary>
        /// Integer times and gem rewards, copied from and back to the matching input fields.
        /// </summary>
        public int goldTime, silverTime, bronzeTime, goldGems, silverGems, bronzeGems, finisheGems;
        public Condition[] conditions;
    }
}

public class LevelGenerator : MonoBehaviour {

    public InputField goldTime, silverTime, bronzeTime, goldGems, silverGems, bronzeGems, finishGems, initGold;
    /// <summary>
    /// Initial animal counts; GetAnimals maps them to type codes chicken 100, pig 103, cow 102 and
    /// dog 300.
    /// </summary>
    public InputField chicken, pig, cow, dog;
    public InputField mis_1, mis_2, mis_3, mis_4;
    /// <summary>
    /// Mission type ids as text, read as integers; the text "-1" leaves a mission slot out.
    /// </summary>
    public Text mis_id_1, mis_id_2, mis_id_3, mis_id_4;
    public InputField[] corbeau;
    public InputField[] batLevel, batMaxLevel;
    public Dropdown misCap1, misCap2, misCap3, misCap4;

    public void Save()
    {
        Stage st = new Stage();
        st.buildings = GetStatBatiment();
        st.waterwell = GetStatBatimentFix(7);
        st.warehouse = GetStatBatimentFix(6);
        st.transporter = GetStatBatimentFix(8);
        st.shop = GetStatBatimentFix(9);
        st.shopItems = GetShopItems();
        st.birds = GetBirds();
        st.missions = GetMissions();
        st.initAnimals = GetAnimals();
        // TryParse writes 0 into the field on failure, so an empty box saves as 0.
        int.TryParse(initGold.text, out st.initialGold);

        int.TryParse(goldTime.text, out st.goldTime);
        int.TryParse(silverTime.text, out st.silverTime);
        int.TryParse(bronzeTime.text, out st.bronzeTime);
        int.TryParse(goldGems.text, out st.goldGems);
        int.TryParse(silverGems.text, out st.silverGems);
        int.TryParse(bronzeGems.text, out st.bronzeGems);
        int.TryParse(finishGems.text, out st.finisheGems);

        st.conditions = GetConditions();
        string json = JsonConvert.SerializeObject(st, Formatting.Indented);
        // A relative path, resolved against the process working directory; it must match the
        // Resources.Load path in Load.
        string filePath = "Assets/Resources/Config/Level" + GlobalScript.Instance.levelNumber + ".txt";

        // FileMode.Create truncates an existing file, so each save replaces the whole level.
        using (FileStream stream = new FileStream(filePath, FileMode.Create))
        {
            using (StreamWriter writer = new StreamWriter(stream))
            {
                writer.Write(json);
            }
        }
    }

    StatBatiment[] GetStatBatiment()
    {
        var list = new System.Collections.Generic.List<StatBatiment>();
        // Only slots 0 to 5 with a positive max level become entries, with id and type both set to
        // the slot index. Example: max "3" and level "1" in slot 2 give {id 2, type 2, level 1,
        // maxLevel 3}; an empty max box is skipped.
        for (int i = 0; i < 6; ++i)
        {
            int max = 0;
            if (int.TryParse(batMaxLevel[i].text, out max) && max > 0)
            {
                var it = new StatBatiment();
                it.id = i;
                it.type = i;
                int.TryParse(batLevel[i].text, out it.level);
                int.TryParse(batMaxLevel[i].text, out it.maxLevel);
                list.Add(it);
            }
        }
        return list.ToArray();
    }

    StatBtimentFix GetStatBatimentFix(int id)
    {
        // Always returns an entry, even with both boxes empty, in which case level and maxLevel
        // are 0.
        var it = new StatBtimentFix();
        int.TryParse(batLevel[id].text, out it.level);
        int.TryParse(batMaxLevel[id].text, out it.maxLevel);
        return it;
    }

    int[] GetShopItems()
    {
        var list = new System.Collections.Generic.List<int>();
        int max = 0;
        // Slots 3, 4 and 5 with a positive max level add shop item ids 9, 10 and 12 in that order;
        // for example, only slot 4 filled gives [10].
        if (int.TryParse(batMaxLevel[3].text, out max) && max > 0)
        {
            list.Add(9);
            max = 0;
        }
        if (int.TryParse(batMaxLevel[4].text, out max) && max > 0)
        {
            list.Add(10);
            max = 0;
        }
        if (int.TryParse(batMaxLevel[5].text, out max) && max > 0)
        {
            list.Add(12);
            max = 0;
        }
        return list.ToArray();
    }

    int[] GetBirds()
    {
        var list = new System.Collections.Generic.List<int>();
        foreach (InputField inp in corbeau)
        {
            int val = 0;
            // Zero, negative and unparsable boxes are skipped, so later values move up, and Load
            // refills the boxes starting from the first.
            if (int.TryParse(inp.text, out val) && val > 0)
            {
                list.Add(val);
            }
        }
        return list.ToArray();
    }

    Mission[] GetMissions()
    {
        var list = new System.Collections.Generic.List<Mission>();
        int max = 0;
        // A slot is saved only with a positive quantity and an id other than "-1". Skipped slots
        // close up, so the third filled slot may come back in the second box after Load.
        if (int.TryParse(mis_1.text, out max) && max > 0 && mis_id_1.text != "-1")
        {
            var mis = new Mission();
            mis.quantity = max;
            int.TryParse(mis_id_1.text, out mis.type);
            // Types 100, 102, 103 and 300 are the animal codes used in GetAnimals; those missions
            // get action 1, and the others keep the default.
            if(mis.type == 100 || mis.type == 102 || mis.type == 103 || mis.type == 300)
            {
                mis.action = 1;
            }
            list.Add(mis);
            max = 0;
        }
        if (int.TryParse(mis_2.text, out max) && max > 0 && mis_id_2.text != "-1")
        {
            var mis = new Mission();
            mis.quantity = max;
            int.TryParse(mis_id_2.text, out mis.type);
            if (mis.type == 100 || mis.type == 102 || mis.type == 103 || mis.type == 300)
            {
                mis.action = 1;
            }
            list.Add(mis);
            max = 0;
        }
        if (int.TryParse(mis_3.text, out max) && max > 0 && mis_id_3.text != "-1")
        {
            var mis = new Mission();
            mis.quantity = max;
            int.TryParse(mis_id_3.text, out mis.type);
            if (mis.type == 100 || mis.type == 102 || mis.type == 103 || mis.type == 300)
            {
                mis.action = 1;
            }
            list.Add(mis);
            max = 0;
        }
        if (int.TryParse(mis_4.text, out max) && max > 0 && mis_id_4.text != "-1")
        {
            var mis = new Mission();
            mis.quantity = max;
            int.TryParse(mis_id_4.text, out mis.type);
            if (mis.type == 100 || mis.type == 102 || mis.type == 103 || mis.type == 300)
            {
                mis.action = 1;
            }
            list.Add(mis);
            max = 0;
        }
        return list.ToArray();
    }
    
    Animal[] GetAnimals()
    {
        var list = new System.Collections.Generic.List<Animal>();
        int max = 0;
        // Order in the array is chicken, pig, cow, dog; zero or empty counts are left out.
        if (int.TryParse(chicken.text, out max) && max > 0)
        {
            var anim = new Animal();
            anim.quantity = max;
            anim.type = 100;
            list.Add(anim);
            max = 0;
        }
        if (int.TryParse(pig.text, out max) && max > 0)
        {
            var anim = new Animal();
            anim.quantity = max;
            anim.type = 103;
            list.Add(anim);
            max = 0;
        }
        if (int.TryParse(cow.text, out max) && max > 0)
        {
            var anim = new Animal();
            anim.quantity = max;
            anim.type = 102;
            list.Add(anim);
            max = 0;
        }
        if (int.TryParse(dog.text, out max) && max > 0)
        {
            var anim = new Animal();
            anim.quantity = max;
            anim.type = 300;
            list.Add(anim);
            max = 0;
        }
        return list.ToArray();
    }

    Condition[] GetConditions()
    {
        var list = new System.Collections.Generic.List<Condition>();
        // Covers all ten slots including the fixed buildings; a condition's level is the slot's
        // max level, not its current level.
        for(int i=0; i < 10; ++i)
        {
            int val = 0;
            if (int.TryParse(batMaxLevel[i].text, out val) && val > 0)
            {
                var it = new Condition();
                it.id = i;
                int.TryParse(batMaxLevel[i].text, out it.level);
                list.Add(it);
            }
        }
        return list.ToArray();
    }

    void LoadStat()
    {
    }

    public void Close()
    {
        // Hides the panel by scaling it to zero; Load shows it again with scale one.
        transform.localScale = Vector3.zero;
    }

    public void Load()
    {
        // Resources paths drop the Assets/Resources prefix and the extension; if the asset is
        // missing, the as-cast gives null and reading text throws.
        TextAsset json = Resources.Load("Config/Level" + GlobalScript.Instance.levelNumber) as TextAsset;
        string loadedlvlSave = json.text;
        Stage st = new Stage();
        st = JsonConvert.DeserializeObject<Stage>(loadedlvlSave);
        ShowConfig(st);
        transform.localScale = Vector3.one;
    }

    void ShowConfig(Stage st)
    {
        goldTime.text = st.goldTime.ToString();
        silverTime.text = st.silverTime.ToString();
        bronzeTime.text = st.bronzeTime.ToString();
        goldGems.text = st.goldGems.ToString();
        silverGems.text = st.silverGems.ToString();
        bronzeGems.text = st.bronzeGems.ToString();
        finishGems.text = st.finisheGems.ToString();
        initGold.text = st.initialGold.ToString();

        // ShowConfig overwrites only fields that have data: an animal, building, mission slot or
        // bird box with no entry keeps its old text.
        foreach(Animal anim in st.initAnimals)
        {
            if(anim.type == 100)
            {
                chicken.text = anim.quantity.ToString();
            }
            if (anim.type == 102)
            {
                cow.text = anim.quantity.ToString();
            }
            if (anim.type == 103)
            {
                pig.text = anim.quantity.ToString();
            }
            if (anim.type == 300)
            {
                dog.text = anim.quantity.ToString();
            }
        }

        int i = 0;
        // The first four missions fill boxes 1 to 4 in order; any further missions are ignored.
        foreach(Mission mis in st.missions)
        {
            if(i == 0)
            {
                mis_1.text = mis.quantity.ToString();
                misCap1.value = IdToCaption(mis.type);
            }
            if (i == 1)
            {
                mis_2.text = mis.quantity.ToString();
                misCap2.value = IdToCaption(mis.type);
            }
            if (i == 2)
            {
                mis_3.text = mis.quantity.ToString();
                misCap3.value = IdToCaption(mis.type);
            }
            if (i == 3)
            {
                mis_4.text = mis.quantity.ToString();
                misCap4.value = IdToCaption(mis.type);
            }
            ++i;
        }

        foreach(StatBatiment batiment in st.buildings)
        {
            // Entries are placed by their saved id, which indexes the same slot arrays that Save
            // read.
            batLevel[batiment.id].text = batiment.level.ToString();
            batMaxLevel[batiment.id].text = batiment.maxLevel.ToString();
        }
        // Fixed buildings use the same slots as Save: 6 warehouse, 7 waterwell, 8 transporter and
        // 9 shop.
        batLevel[6].text = st.warehouse.level.ToString();
        batMaxLevel[6].text = st.warehouse.maxLevel.ToString();

        batLevel[7].text = st.waterwell.level.ToString();
        batMaxLevel[7].text = st.waterwell.maxLevel.ToString();

        batLevel[8].text = st.transporter.level.ToString();
        batMaxLevel[8].text = st.transporter.maxLevel.ToString();

        batLevel[9].text = st.shop.level.ToString();
        batMaxLevel[9].text = st.shop.maxLevel.ToString();

        if(st.birds != null)
        {
            int cnt = 0;
            foreach (int bird in st.birds)
            {
                // Birds beyond the number of boxes are dropped.
                if (cnt < corbeau.Length)
                {
                    corbeau[cnt].text = bird.ToString();
                    ++cnt;
                }
                else
                    break;
            }
        }
        /*shop items skipped */
    }

    int IdToCaption(int a)
    {
        // Returns the dropdown option index for a mission type id. Example: 102 gives 14, while -1
        // and unlisted ids such as 11 give 0.
        switch (a)
        {
            case -1:
                return 0;
            case 0:
                return 1;
            case 1:
                return 2;
            case 2:
                return 3;
            case 3:
                return 4;
            case 4:
                return 5;
            case 5:
                return 6;
            case 6:
                return 7;
            case 7:
                return 8;
            case 8:
                return 9;
            case 9:
                return 10;
            case 10:
                return 11;
            case 12:
                return 12;
            case 100:
                return 13;
            case 102:
                return 14;
            case 103:
                return 15;
            case 300:
                return 16;
            case 200:
                return 17;
            default:
                return 0;
        }
    }
}
