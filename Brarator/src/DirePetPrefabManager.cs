/*
 * Holds a PitPetController reference for each pet animal and lists the pet controllers that match
 * pet trinkets. GetAll walks PitConstants.PetTrinkets and asks the static Get for each one, which
 * returns a controller and a count through its out parameter. Only controllers that exist and have
 * a count of exactly one are yielded. The manager lifecycle hooks do nothing, so the fields need
 * no setup order.
 */
using System.Collections.Generic;
using Brarator.Unity;
using ThePit.Logic.Items;
using ThePit.Logic;
using UnityEngine;

public class DirePetPrefabManager : SbManager<DirePetPrefabManager> {
    public PitPetController Wisp;
    public PitPetController Dog;
    public PitPetController Cat;
    public PitPetController Kitten;
    public PitPetController Puppy;
    public PitPetController Chicken;
    public PitPetController Cow;
    public PitPetController Pig;
    public PitPetController Sheep;
    public PitPetController Goat;
    public PitPetController Bear;
    public PitPetController Boar;
    public PitPetController Rabbit;
    public PitPetController Fox;
    public PitPetController Stag;
    public PitPetController Wolf;
    public PitPetController Elephant;
    public PitPetController Lion;
    public PitPetController Rhino;
    public PitPetController Zebra;
    public PitPetController Hippo;
    public PitPetController Crocodile;
    public PitPetController Crow;
    public PitPetController Duck;
    public PitPetController Eagle;
    public PitPetController Owl;
    public PitPetController Pigeon;
    public PitPetController Seagull;
    public PitPetController Sparrow;

    protected override void OnManagerAwake() { }
    protected override void OnManagerStart() { }
    protected override void OnManagerDestroy() { }
    protected override void OnManagerUpdate() { }

    /// <summary>
    /// The list is built lazily, one trinket at a time as the caller enumerates. A null controller,
    /// or a count other than 1, leaves that trinket out.
    /// </summary>
    public IEnumerable<PitPetController> GetAll() {
        foreach (var o in PitConstants.PetTrinkets) {
            var prefab = DirePetPrefabManager.Get(o, out var count);
            if (prefab != null && count == 1) {
                yield return prefab;
            }
        }
    }

    /// <summary>
    /// This overload only forwards the trinket's Type to the TrinketType overload.
    /// </summary>
    public static PitPetController Get(TrinketItem trinket, out int count) {
        return Get(trinket.Type, out count);
    }
    public static PitPetController Get(TrinketType trinket, out int count) {
        count = GetCount(trinket);
        var baseType = GetBaseType(trinket);
        return null;
    }

    static int GetCount(TrinketType trinket) {
        return 0;
    }
    static TrinketType GetBaseType(TrinketType trinket) {
        return trinket;
    }
}
