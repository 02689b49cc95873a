/*
 * Grants energy on pickup, scaled by the collector's energyAdd table percentage.
 */
using UnityEngine;

public class EnergeLoot : DropDownLoot
{
    public EnergeLoot()
    {
    }

    protected override void _SetType()
    {
        UnitType = GameDef.EUnitType.EnergeLoot;
    }

    public override void GetLoot(GameActor actor)
    {
        int energeAdd = 0;
        // Monsters are read through their own Table member, other actors through GameActor's.
        if (actor is Monster)
        {
            Monster monster = actor as Monster;
            energeAdd = monster.Table.energyAdd;
        }
        else
        {
            energeAdd = actor.Table.energyAdd;
        }

        // energyAdd 20 gives 100 × 1.2 = 120; energyAdd -50 gives 50.
        float energe = 100.0f * (1 + energeAdd * 0.01f);
        actor.AddEnerge(energe, 0f);
    }
}
