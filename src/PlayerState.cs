/*
 * Empty serializable class that carries no fields or behaviour.
 */
using System;

[Serializable]
public class PlayerState
{
}
