/*
 * Picks the sushi prefab placed on each plate. The good and bad prefabs are loaded once from
 * Resources when Singleton creates this object. GetSushi rolls a type, then a prefab of that type.
 */
using UnityEngine;

public class SushiServingMachine
{
    private enum SushiType
    {
        GOOD,
        BAD
    }

    private GameObject[] goodSushi, badSushi;

    private SushiType[] sushiType = new SushiType[] { SushiType.GOOD, SushiType.BAD };

    private int badSushiCounter;

    public SushiServingMachine()
    {
        goodSushi = Resources.LoadAll<GameObject>("Prefabs/sushi/good");
        badSushi = Resources.LoadAll<GameObject>("Prefabs/sushi/bad");

        badSushiCounter = 0;

        Debug.Log("good sushi count: " + goodSushi.Length);
        Debug.Log("bad sushi count: " + badSushi.Length);
    }

    public GameObject GetSushi(bool firstPlay = false)
    {
        var type = sushiType[Random.Range(0, sushiType.Length)];

        // The counter resets only when a type is forced to good. A random good roll leaves it
        // alone, so bad, good, bad, bad reaches 3, and the next bad roll turns into good.
        if (firstPlay || (type == SushiType.BAD && badSushiCounter >= 3))
        {
            badSushiCounter = 0;
            type = SushiType.GOOD;
        }

        GameObject chosenSushi = null;

        switch (type)
        {
            case SushiType.GOOD:
                chosenSushi = goodSushi[Random.Range(0, goodSushi.Length)];
                break;
            case SushiType.BAD:
                chosenSushi = badSushi[Random.Range(0, badSushi.Length)];
                badSushiCounter++;
                break;
        }

        return chosenSushi;
    }
}
