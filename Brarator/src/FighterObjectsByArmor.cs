/*
 * Maps an armor type to one of four serialized GameObjects, and returns Default for any armor type
 * without its own field.
 */
using System;
using ThePit.Logic.Items;
using UnityEngine;

[Serializable]
public class FighterObjectsByArmor
{
    public GameObject Default;
    public GameObject Leather;
    public GameObject Mail;
    public GameObject Plate;

    public GameObject Get(ArmorType armor)
    {
        switch (armor)
        {
            case ArmorType.Leather:
                return Leather;
            case ArmorType.Mail:
                return Mail;
            case ArmorType.Plate:
                return Plate;
            default:
                return Default;
        }
    }
}
