/*
 * Serializable record of names plus x, y positions, z angles and x scales.
 */
using UnityEngine;
using System.Xml.Serialization;//xml
using System.IO;//for serialize
using System;


[System.Serializable]
public class construction {
    public string[] names;
    public float[] x_pos, y_pos, z_angle, x_scale;
}
