/*
 * Scroll menu entry for a level, using only inherited behaviour.
 */
using UnityEngine;

public class LevelScrollMenuItem : TurtlesLairScrollMenuItem
{
}
