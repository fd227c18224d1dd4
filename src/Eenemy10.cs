/*
 * Enemy type with no members of its own; all behaviour comes from TdEnemy.
 */
using UnityEngine;

public class Eenemy10 : TdEnemy {
}
