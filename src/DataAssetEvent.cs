/*
 * Byte-sized enum of data asset events; it declares one value, zero.
 */
using UnityEngine;

public enum DataAssetEvent: byte
{
    ButtflyAssetEvent = 0,
}
