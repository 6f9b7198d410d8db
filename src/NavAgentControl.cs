/*
 * Declares enums for off-mesh-link move methods and patrol modes.
 */
using UnityEngine;

public enum OffMeshLinkMoveMethod
{
    Teleport,
    NormalSpeed,
    Parabola
}

public enum mode
{
    patrol,
    wanderpatrol
}
