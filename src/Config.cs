/*
 * Holds a compile-time DEBUG constant set to true.
 */
using UnityEngine;

public class Config
{
    public const bool DEBUG = true;
}
