/*
 * Declares an empty mod behaviour component with no fields or logic of its own.
 */
using ModTool.Interface;
using UnityEngine;

public class CarID : ModBehaviour
{

}
