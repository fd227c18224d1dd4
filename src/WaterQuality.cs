/*
 * Water quality levels, ordered Low 0, Medium 1, High 2.
 */
using UnityEngine;

public enum WaterQuality
{
	High = 2,
	Medium = 1,
	Low = 0,
}
