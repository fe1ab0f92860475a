/*
 * Defines a destructible crate. Its HP, drop chance, drop type and drop size come from XML data
 * found by the last ten characters of its object name. When the crate is destroyed it may spawn a
 * collectable carrying that size as the matching reward, and then it removes itself.
 */
using UnityEngine;
using System.Globalization;

public class DropBox : BaseUnit
{
    [Range(0, 1)]
    public float dropProb = 0;
    public Collectable dropItem;
    public int dropSize;
    private int nDropTypeIndex = -1;

    protected override void Start()
    {
        base.Start();
        base.Initialize();

        string sName = string.Empty;
        // A name shorter than ten characters makes Substring throw.
        string sidataindex = this.gameObject.name.Substring(this.gameObject.name.Length - 10);

        sName = "drobox";

        string sTotalHP = AutoXmlParser.Instance.getAttributeFind(sName, "idataindex", sidataindex, "totalhp");
        // The chained assignment sets TotalHP first, so the HP clamp uses the new total.
        this.HP = this.TotalHP = int.Parse(sTotalHP);

        // Invariant culture makes "0.5" parse the same on any system locale.
        dropProb = float.Parse(AutoXmlParser.Instance.getAttributeFind(sName, "idataindex", sidataindex, "dropprobability"), CultureInfo.InvariantCulture);
        string sElement = AutoXmlParser.Instance.getAttributeFind(sName, "idataindex", sidataindex, "dropelement");

        // The Collectables entries are used as fuel at 0, gold at 1 and diamond at 2. Any other
        // element leaves the index at -1, so the rewards are left unchanged when the drop is
        // spawned.
        switch (sElement)
        {
            case "fuel":
                nDropTypeIndex = 0;
                dropItem = GameManager.instance.GameSettings.Collectables[0];
                break;
            case "gold":
                nDropTypeIndex = 1;
                dropItem = GameManager.instance.GameSettings.Collectables[1];
                break;
            case "diamond":
                nDropTypeIndex = 2;
                dropItem = GameManager.instance.GameSettings.Collectables[2];
                break;
        }


        dropSize = int.Parse(AutoXmlParser.Instance.getAttributeFind(sName, "idataindex", sidataindex, "dropsize"));
    }


    /// <summary>
    /// The early return and the destroyed flag set by the base class make the drop roll and
    /// DestroyUnit happen only once. The rewards are written onto the referenced Collectable itself
    /// before it is passed to SpawnCollectable.
    /// </summary>
    public override void ApplyDamage(float damage)
    {
        if (destroyed)
        {
            return;
        }

        base.ApplyDamage(damage);

        if (HP <= 0f)
        {
            // A dropProb of 0.3 drops an item in about 30% of deaths.
            if (dropItem != null && Random.value < dropProb)
            {
                switch(nDropTypeIndex)
                {
                    case 0:
                        dropItem.FuelReward = dropSize;
                        dropItem.GoldReward = 0;
                        dropItem.DiaReward = 0;
                        break;
                    case 1:
                        dropItem.FuelReward = 0;
                        dropItem.GoldReward = dropSize;
                        dropItem.DiaReward = 0;
                        break;
                    case 2:
                        dropItem.FuelReward = 0;
                        dropItem.GoldReward = 0;
                        dropItem.DiaReward = dropSize;
                        break;
                }

                GameManager.instance.SpawnCollectable(dropItem, transform.position);
            }

            DestroyUnit();
        }
    }
}
