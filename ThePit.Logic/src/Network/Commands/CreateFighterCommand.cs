/*
 * Creates or updates a fighter on the client from server data, including the owner player and
 * squad references as ids. Execute finds the fighter by id or adds a new one. It creates
 * placeholder players and squads for ids it has not seen yet, then overwrites every field and
 * marks the fighter loaded. When one of the local player's fighters changes level, it shows a
 * level-up or level-lost popup.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Client;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Events;
using ThePit.Logic.Fighters;
using ThePit.Logic.Players;

namespace ThePit.Logic.Network.Commands
{
    public class CreateFighterCommand : ServerCommand
    {
        public int FighterId;
        public string Name;
        public FighterType MyType;
        public int Xp;
        public byte AscendCount;
        public int PlayerId;
        public bool AiControl;
        public FighterAiType AiType;
        public int SquadId;
        public RarityType Rarity;
        public bool IsHardcore;
        public bool NoDrop;

        public override byte TypeIdentityByte
        {
            get { return PitCommandType.CommandCreateFighter; }
        }

        protected override int GetCacheBufferSize()
        {
            // Ints count 4 and bytes and bools count 1, with one more byte for the name, giving 24
            // plus the name length. For a 4-character name, the result is 28.
            return 4 + 1 + Name.Length + 1 + 4 + 1 + 4 + 1 + 1 + 4 + 1 + 1 + 1;
        }

        public void Set(PitFighter value)
        {
            // Cache is reset before the fields change, so no earlier cached form is reused with
            // the new values.
            Cache = null;
            FighterId = value.Id;
            Name = value.Name;
            MyType = value.Type;
            Xp = value.Xp;
            AscendCount = value.AscendCount;
            // int.MinValue stands for no owning player, and Execute skips placeholder creation for
            // it; the same rule applies to SquadId below.
            PlayerId = value.Player == null ? int.MinValue : value.Player.Id;
            AiControl = value.AiControl;
            AiType = value.AiType;
            SquadId = value.Squad == null ? int.MinValue : value.Squad.Id;
            Rarity = value.Rarity;
            IsHardcore = value.IsHardcore;
            NoDrop = value.NoDrop;
        }

        public override void Serialize(IBinaryBuffer data)
        {
            // The write order must match Deserialize field by field, and enum values are narrowed
            // to a single byte.
            data.Write(FighterId);
            data.Write(Name);
            data.Write((byte)MyType);
            data.Write(Xp);
            data.Write(AscendCount);
            data.Write(PlayerId);
            data.Write(AiControl);
            data.Write((byte)AiType);
            data.Write(SquadId);
            data.Write((byte)Rarity);
            data.Write(IsHardcore);
            data.Write(NoDrop);
        }

        public override void Deserialize(IBinaryBuffer data)
        {
            FighterId = data.GetInt();
            Name = data.GetString();
            MyType = (FighterType)data.GetByte();
            Xp = data.GetInt();
            AscendCount = data.GetByte();
            PlayerId = data.GetInt();
            AiControl = data.GetBool();
            AiType = (FighterAiType)data.GetByte();
            SquadId = data.GetInt();
            Rarity = (RarityType)data.GetByte();
            IsHardcore = data.GetBool();
            NoDrop = data.GetBool();
        }

        public override void Execute(IPitClient client)
        {
            // A value of -1 marks a fighter created by this command, which keeps the level popup
            // from showing for it.
            var oldLevel = -1;
            PitFighter fighter;

            if (!client.Fighters.TryGetValue(FighterId, out fighter))
            {
                fighter = new PitFighter(false)
                {
                    Id = FighterId
                };
                client.Fighters.Add(fighter);
            }
            else
                oldLevel = fighter.Level;

            {
                var squad = client.Squads.Get(SquadId);
                // A squad id that is unknown, and not the sentinel, gets an empty squad added
                // under that id so the fighter can reference it.
                if (squad == null && SquadId != int.MinValue)
                {
                    squad = new PitSquad(false)
                    {
                        Id = SquadId
                    };
                    client.Squads.Add(squad);
                }
                {
                    var player = client.Players.Get(PlayerId);
                    if (player == null && PlayerId != int.MinValue)
                    {
                        // The placeholder name remains until a CreatePlayerCommand for this id
                        // overwrites Name.
                        player = new PitPlayer(false)
                        {
                            Id = PlayerId,
                            Name = "?LOADING?"
                        };
                        client.Players.Add(player);
                    }

                    fighter.Name = Name;
                    fighter.Type = MyType;
                    fighter.Xp = Xp;
                    fighter.AscendCount = AscendCount;
                    fighter.AiControl = AiControl;
                    fighter.AiType = AiType;
                    fighter.Squad = squad;
                    fighter.Rarity = Rarity;
                    fighter.IsHardcore = IsHardcore;
                    fighter.NoDrop = NoDrop;
                    fighter.Player = player;
                    // IsLoaded is set only after every other field has been assigned.
                    fighter.IsLoaded = true;

                    // Level is read after Xp and AscendCount are assigned, so it reflects the new
                    // values.
                    var newLevel = fighter.Level;
                    // Popups are shown only for the local player's fighters that existed before
                    // with a positive level. For example, going from 4 to 5 shows Level Up and
                    // fires the event, while going from 5 to 4 only shows Level Lost.
                    if (fighter.Player == client.MyPlayer &&
                        oldLevel > 0 && oldLevel != newLevel)
                    {
                        if (newLevel > oldLevel)
                        {
                            client.ShowPopup("Level Up", Name + " is now Level " + newLevel + "!");
                            var e = new ShowFighterLevelEventArgs(fighter, newLevel);
                            client.FireEvent(e);
                        }
                        else
                        {
                            client.ShowPopup("Level Lost", Name + " is now Level " + newLevel + "!");
                        }
                    }
                }
            }
        }
    }
}
