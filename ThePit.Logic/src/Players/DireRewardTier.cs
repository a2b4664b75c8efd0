/*
 * Lists the reward tiers in order, with NULL first at value 0. Reordering the members changes the
 * integer value of every later member.
 */
namespace ThePit.Logic.Players {
    public enum DireRewardTier {
        NULL,
        Friend,
        Zombie,
        Barbarian,
        Cultist,
        Sorcerer,
        Assassin,
        Templar,
        Berserker,
        Butcher,
        Warlord,
        MasterOfDeath,
        MasterOfIce,
        MasterOfFire,
        MasterOfStorms,
        MasterOfDemons,
        MasterOfDarkness,
        MasterOfLore,
        MasterOfDire,
        Twilight,
        Ozymandias,
    }
}
