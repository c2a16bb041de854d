/*
 * Declares an enum with two members, rotate and move.
 */
using UnityEngine;

public enum anim_tupe {rotate, move}
