/*
 * Holds a line object together with the objects at its two ends.
 */
using UnityEngine;

public class LinePosition
{
    public GameObject StartGameObject, EndGameObject, Line;
}
