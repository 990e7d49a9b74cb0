/*
 * Extends the factory product interface with a parameterless run operation.
 */
using CommonCode;
using UnityEngine;

public interface IProductCustom : IProduct
{
    void run();
}
