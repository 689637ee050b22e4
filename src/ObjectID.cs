/*
 * Carries a GOID string; PreCalculate joins these into Seed.
 */
using UnityEngine;
using ModTool.Interface;

public class ObjectID : ModBehaviour
{
    public string GOID;
}
