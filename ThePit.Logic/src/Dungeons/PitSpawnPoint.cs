/*
 * Holds the settings of one spawn point and checks them. Validate works in place: it clamps the
 * wander distance, cleans name-like strings with NameUtility.PrepareName, and drops or rejects
 * kill rewards according to the AI type. It throws an Exception that names the node at the first
 * rule broken. IsDifferent compares every setting field by field. Because Validate rewrites
 * fields, the same point can compare differently before and after validation.
 */
using NUtility.Shared;
using System;
using ThePit.Logic.Fighters;
namespace ThePit.Logic.Dungeons
{
    public class PitSpawnPoint
    {
        public bool IsDisabled { get; set; }
        public DireFaction Faction { get; set; }
        public FighterAiType AiType { get; set; }
        public int MaxWanderDistance { get; set; }
        public string LeaderNameOverride { get; set; }
        public RaceType LeaderRaceOverride { get; set; }
        public FighterType LeaderTypeOverride { get; set; }
        public SexType LeaderSexOverride { get; set; }
        public string MinionNameOverride { get; set; }
        public RaceType MinionRaceOverride { get; set; }
        public SexType MinionSexOverride { get; set; }
        public string OnKillTitle { get; set; }
        public string OnKillGateKey { get; set; }
        /// <summary>
        /// A new point starts with a wander distance of 3, which Validate later clamps into 1..16
        /// along with any other value set.
        /// </summary>
        public PitSpawnPoint()
        {
            this.MaxWanderDistance = 3;
        }
        public void Validate(string myNodeName)
        {
            // Out-of-range distances are corrected, not rejected: 0 or -5 becomes 1, 20 becomes
            // 16, and 1 through 16 are kept.
            if (this.MaxWanderDistance <= 0)
            {
                this.MaxWanderDistance = 1;
            }
            else if (this.MaxWanderDistance > 16)
            {
                this.MaxWanderDistance = 16;
            }
            // Faction and AI type have no usable default. A NULL in either stops validation with
            // an exception, and faction is checked first.
            if (this.Faction == DireFaction.NULL)
            {
                throw new Exception("Invalid spawn point (Bad Faction) at " + myNodeName);
            }
            if (this.AiType == FighterAiType.NULL)
            {
                throw new Exception("Invalid spawn point (Bad AI Type) at " + myNodeName);
            }
            // Length limits apply to the text after PrepareName has rewritten it, and the prepared
            // text is what gets stored. A title must come out 3 to PLAYER_TITLE_MAX_LENGTH
            // characters long.
            if (this.OnKillTitle != null)
            {
                this.OnKillTitle = NameUtility.PrepareName(this.OnKillTitle, true, false);
                if (this.OnKillTitle.Length < 3)
                {
                    throw new Exception("Invalid OnKillTitle (Too Short) on " + myNodeName + " (" + this.OnKillTitle + ")");
                }
                if (this.OnKillTitle.Length > PitConstants.PLAYER_TITLE_MAX_LENGTH)
                {
                    throw new Exception("Invalid OnKillTitle (Too Long) on " + myNodeName + " (" + this.OnKillTitle + ")");
                }
                // Titles are accepted but silently dropped for AI types up to and including
                // Officer, so only higher types keep one.
                if (this.AiType <= FighterAiType.Officer)
                {
                    this.OnKillTitle = null;
                }
            }
            // Gate keys get the same preparation and a fixed range of 3 to 24 characters.
            if (this.OnKillGateKey != null)
            {
                this.OnKillGateKey = NameUtility.PrepareName(this.OnKillGateKey, true, false);
                if (this.OnKillGateKey.Length < 3)
                {
                    throw new Exception("Invalid OnKillGateKey (Too Short) on " + myNodeName + " (" + this.OnKillGateKey + ")");
                }
                if (this.OnKillGateKey.Length > 24)
                {
                    throw new Exception("Invalid OnKillGateKey (Too Long) on " + myNodeName + " (" + this.OnKillGateKey + ")");
                }
                // Unlike the title, a gate key throws below Officer, and the officer
                // type itself is allowed.
                if (this.AiType < FighterAiType.Officer)
                {
                    throw new Exception("Invalid OnKillGateKey (Officer+ Required) on " + myNodeName + "(" + this.OnKillGateKey + ")");
                }
            }
            // Name overrides may be as short as 2 characters, one less than titles and gate keys,
            // and at most ENTITY_NAME_MAX_LENGTH.
            if (this.LeaderNameOverride != null)
            {
                this.LeaderNameOverride = NameUtility.PrepareName(this.LeaderNameOverride, true, false);
                if (this.LeaderNameOverride.Length < 2)
                {
                    throw new Exception("Invalid LeaderNameOverride (Too Short) on " + myNodeName + " (" + this.LeaderNameOverride + ")");
                }
                if (this.LeaderNameOverride.Length > PitConstants.ENTITY_NAME_MAX_LENGTH)
                {
                    throw new Exception("Invalid LeaderNameOverride (Too Long) on " + myNodeName + " (" + this.LeaderNameOverride + ")");
                }
            }
            if (this.MinionNameOverride != null)
            {
                this.MinionNameOverride = NameUtility.PrepareName(this.MinionNameOverride, true, false);
                if (this.MinionNameOverride.Length < 2)
                {
                    throw new Exception("Invalid MinionNameOverride (Too Short) on " + myNodeName + " (" + this.MinionNameOverride + ")");
                }
                if (this.MinionNameOverride.Length > PitConstants.ENTITY_NAME_MAX_LENGTH)
                {
                    throw new Exception("Invalid MinionNameOverride (Too Long) on " + myNodeName + " (" + this.MinionNameOverride + ")");
                }
            }
            // The race-and-sex check runs only when both overrides are set. A race whose
            // GetRequiredSex returns NULL accepts either sex; otherwise the override must match,
            // or the message prints both enum values and the node name.
            if (this.LeaderRaceOverride != RaceType.NULL && this.LeaderSexOverride != SexType.NULL)
            {
                SexType leaderRequiredSex = this.LeaderRaceOverride.GetRequiredSex();
                if (leaderRequiredSex != SexType.NULL && leaderRequiredSex != this.LeaderSexOverride)
                {
                    throw new Exception(string.Concat(new object[]
                    {
                        "Invalid LeaderSexOverride (",
                        this.LeaderRaceOverride,
                        " cannot be ",
                        this.LeaderSexOverride,
                        ") on ",
                        myNodeName
                    }));
                }
            }
            // Minions follow the same race-and-sex rule, checked separately from the leader's
            // pair.
            if (this.MinionRaceOverride != RaceType.NULL && this.MinionSexOverride != SexType.NULL)
            {
                SexType minionRequiredSex = this.MinionRaceOverride.GetRequiredSex();
                if (minionRequiredSex != SexType.NULL && minionRequiredSex != this.MinionSexOverride)
                {
                    throw new Exception(string.Concat(new object[]
                    {
                        "Invalid MinionSexOverride (",
                        this.MinionRaceOverride,
                        " cannot be ",
                        this.MinionSexOverride,
                        ") on ",
                        myNodeName
                    }));
                }
            }
        }
        /// <summary>
        /// Returns false for the same instance; otherwise it returns true as soon as any of the
        /// thirteen settings differs. String overrides compare by value through the string !=
        /// operator, so two separately built but equal names count as equal.
        /// </summary>
        public bool IsDifferent(PitSpawnPoint other)
        {
            return other != this && (this.IsDisabled != other.IsDisabled || this.Faction != other.Faction || this.AiType != other.AiType || this.MaxWanderDistance != other.MaxWanderDistance || this.LeaderNameOverride != other.LeaderNameOverride || this.LeaderRaceOverride != other.LeaderRaceOverride || this.LeaderTypeOverride != other.LeaderTypeOverride || this.LeaderSexOverride != other.LeaderSexOverride || this.MinionNameOverride != other.MinionNameOverride || this.MinionRaceOverride != other.MinionRaceOverride || this.MinionSexOverride != other.MinionSexOverride || this.OnKillTitle != other.OnKillTitle || this.OnKillGateKey != other.OnKillGateKey);
        }
    }
}
