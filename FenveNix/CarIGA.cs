/*
 * Vehicle IGA behaviour whose dependency hook ignores its argument.
 */
using FenveNix.NFTCommon.Puppets;
using UnityEngine;

public class CarIGA : IGA
{
    public override void SetIGADependencies<T>(T dependencie_One)
    {
    }
}
