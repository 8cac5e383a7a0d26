/*
 * Abstract component base letting added IGA behaviours receive one injected dependency.
 */
using UnityEngine;

public abstract class IGA : MonoBehaviour
{
    public abstract void SetIGADependencies<T>(T dependencie_One);
}
