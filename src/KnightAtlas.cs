/*
 * Maps an armor type and part index to a rectangle in a shared texture atlas by looking up a name
 * built as prefix + "Helm_part2", and hands out the atlas material.
 */
using System;
using Model;
using UnityEngine;

public class KnightAtlas
{
    protected TextureAtlas atlas;
    protected string prefix;

    public KnightAtlas(TextureAtlas atlas, string prefix)
    {
        this.atlas = atlas;
        this.prefix = prefix;
    }

    public Rect GetRect(Model.Armor.Type type, int part)
    {
        return atlas.GetNamedRect(GetName(type, part), "empty");
    }

    private string GetName(Model.Armor.Type type, int part)
    {
        return prefix + type.ToString() + "_part" + part;
    }

    public Material GetMaterial()
    {
        return atlas.GetMaterial();
    }
}
