/*
 * An empty serializable hero type with no fields.
 */
using System;

[Serializable]
public class HeroInfo
{
}
