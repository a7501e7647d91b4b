/*
 * MonoBehaviour base whose subclasses implement a single step, DoProcedure.
 */
using UnityEngine;

public abstract class IDataProcessor : MonoBehaviour
{
    public abstract void DoProcedure();
}
