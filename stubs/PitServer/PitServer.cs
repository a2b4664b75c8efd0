// Stand-in for the game's server, not the real one: the requests, applied to the players, guilds and dungeons it keeps in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using NUtility.Shared;
using NUtility.Shared.Logging;
using NUtility.Shared.Network;
using ThePit.Logic;
using ThePit.Logic.Battles;
using ThePit.Logic.Client;
using ThePit.Logic.Client.BattleReports;
using ThePit.Logic.Crafting;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Fighters;
using ThePit.Logic.Guilds;
using ThePit.Logic.Items;
using ThePit.Logic.Network;
using ThePit.Logic.Network.Commands;
using ThePit.Logic.Network.Requests;
using ThePit.Logic.Players;
using ThePit.Logic.Quests;

namespace ThePit.Stubs
{
    /// <summary>
    /// The one IPitServer. Every overload of IPitServer is here in the interface's order; the
    /// empty ones ignore their request and send nothing back. It keeps no data past the run and
    /// adds no game rules of its own.
    /// </summary>
    public class PitServer : IPitServer
    {
        class Account
        {
            public string Name, Password, Email;
            public PitPlayer Player;
        }

        // The request carries no expiry for mail between players.
        const int PlayerMailDays = 30;

        readonly List<Account> _accounts = new List<Account>();
        readonly HashSet<string> _superUsers;
        readonly List<PitServerSession> _sessions = new List<PitServerSession>();
        int _lastId;

        public PitServer(IBraratorLogger logger, IEnumerable<string> superUsers)
        {
            Logger = logger;
            _superUsers = new HashSet<string>(superUsers, StringComparer.OrdinalIgnoreCase);
            Dungeon = NewDungeon();
            Keep = NewKeep();
        }

        public IBraratorLogger Logger { get; private set; }

        #region Sessions and accounts

        public void Add(PitServerSession session)
        {
            lock (_sessions)
                _sessions.Add(session);
        }

        /// <summary>
        /// Called from the game loop: drops closed sessions (their players go offline) and returns
        /// the open ones.
        /// </summary>
        public PitServerSession[] GetSessions()
        {
            lock (_sessions)
            {
                foreach (var closed in _sessions.Where(s => !s.IsSocketConnected && s.Player != null && s.Player.MySession == s))
                {
                    closed.Player.OnlineStatus.IsOnline = false;
                    closed.Player.MySession = null;
                }
                _sessions.RemoveAll(s => !s.IsSocketConnected);
                return _sessions.ToArray();
            }
        }

        IEnumerable<PitServerSession> LoggedIn { get { return GetSessions().Where(s => s.Player != null); } }

        Account Find(string nameOrEmail)
        {
            return _accounts.FirstOrDefault(a => string.Equals(a.Name, nameOrEmail, StringComparison.OrdinalIgnoreCase) ||
                string.Equals(a.Email, nameOrEmail, StringComparison.OrdinalIgnoreCase));
        }

        PitPlayer FindPlayer(int playerId)
        {
            return _accounts.Select(a => a.Player).FirstOrDefault(p => p.Id == playerId);
        }

        static string CheckVersion(short version)
        {
            return version == PitConstants.SERVER_NETWORK_VERSION ? null :
                "Version mismatch: the server speaks " + PitConstants.SERVER_NETWORK_VERSION + ", the client " + version + "!";
        }

        /// <summary>
        /// A new player with the starting caps, a Warrior, a Hero, an Archer and a Shortsword of the
        /// project's own classes, and the starting data below, so the jobs' screens have something to act on.
        /// </summary>
        PitPlayer NewPlayer(string name)
        {
            var player = new PitPlayer(isServer: true) { Id = ++_lastId, Name = name, SuperUser = _superUsers.Contains(name) };
            player.Caps.Items = PlayerCaps.ITEM_STARTING_MAX;
            player.Caps.Fighters = PlayerCaps.FIGHTER_STARTING_MAX;
            player.Caps.Squads = PlayerCaps.SQUAD_STARTING_MAX;

            NewFighter(player, FighterType.Warrior);

            NewGear(new WeaponItem { Type = WeaponType.Shortsword }).Location.Set(player);
            // Starting data for the players job: a title to wear and a gate key to delete.
            player.Titles.Add("Newcomer");
            player.Keychain.Add("Pit Gate Key");
            // Starting data for the quests job: one solo quest in the player's quest tracker.
            NewQuest(player);
            // Squads take three fighters and the build panel lists the player's hero first: a hero and an archer join
            // the warrior, and the dungeon's checkpoint is on the player's map.
            foreach (var type in new[] { FighterType.Hero, FighterType.Archer })
                NewFighter(player, type);
            player.Map.AddCheckpoint(Dungeon.EnabledNodes.First(n => n.Checkpoint != CheckpointType.NULL));
            // The conquest and guild-hall jobs: the level 10 keep's checkpoint is on the map too.
            player.Map.AddCheckpoint(Keep.EnabledNodes.First(n => n.Checkpoint != CheckpointType.NULL));
            // Starting data for the battles job: the starting fighters wear the gear a battle's FighterInstance needs.
            foreach (var fighter in player.Fighters.Values)
                Equip(fighter);
            // Seed data for the repair jobs (nothing in ThePit.Logic wears items down): the Warrior's armor begins worn.
            player.Fighters.Values.First(f => f.Type == FighterType.Warrior).Equipment.Armor.Durability = 60;
            return player;
        }

        #endregion

        #region Requests

        public void Execute(IServerSession session, AccountLoginRequest request)
        {
            var data = (string[])session.NCrypt.Deserialize(request.Blob);
            var account = Find(data[0]);
            string failed = CheckVersion(request.ServerNetworkVersion);
            if (failed == null && (account == null || account.Password != data[1]))
                failed = "Wrong account name or password!";
            if (failed != null)
            {
                session.AuthFailed(failed);
                return;
            }

            var player = account.Player;
            session.Device = data[2];
            session.Info = data[3];
            player.MySession = session;
            player.OnlineStatus.IsOnline = true;
            session.AuthSuccess(string.Empty);
            session.Send(GetDungeons());
            session.Send(_guilds);
            if (ConquestPrizeSilvers != null)
                session.Send(SetConquestPrizeCommand.Get((float)(ConquestPayoutUtc - DateTime.UtcNow).TotalSeconds, ConquestPrizeSilvers.Value));
            session.Send(player);
            if (player.Guild != null)
                session.Send(player.Guild.GetSetPrivateMotdCommand());
            session.Send(player.Titles, player.Keychain);
            session.Send(player.Items.Values.Cast<ISbNetSendable>()
                .Concat(player.Fighters.Values).Concat(player.Squads.Values).Concat(QuestsOf(player)));
            foreach (var fighter in player.Fighters.Values.Where(f => f.PinnedOrder > 0))
                session.Send(fighter.GetPinFighterCommand());
            foreach (var pinned in AllItems(player).Where(i => i.PinnedOrder > 0))
                session.Send(pinned.GetPinItemCommand());
            session.Send(LoginSuccessCommand.Get(player.Id));
            session.Send(ClearMailboxCommand.Get(player.ServerMailbox.NewMailCount));
        }

        public void Execute(IServerSession session, AccountCreateRequest request)
        {
            var data = (string[])session.NCrypt.Deserialize(request.Blob);
            string name = data[0];
            string failed = CheckVersion(request.ServerNetworkVersion);
            if (failed == null && !RegexHelper.IsValidBraratorAccount(name))
                failed = "Invalid account name!\nUse 2 to 12 letters or numbers.";
            if (failed == null && Find(name) != null)
                failed = "The account name " + name + " is already taken!";
            if (failed != null)
            {
                session.AuthFailed(failed);
                return;
            }

            _accounts.Add(new Account { Name = name, Password = data[1], Email = data[2], Player = NewPlayer(name) });
            session.AuthSuccess("Account " + name + " created!\nYou can log in now.");
        }

        public void Execute(IServerSession session, AccountResetPasswordRequest request)
        {
            var email = ((string[])session.NCrypt.Deserialize(request.Blob))[0];
            if (_accounts.Any(a => string.Equals(a.Email, email, StringComparison.OrdinalIgnoreCase)))
                session.AuthSuccess("Password reset requested for " + email + ".");
            else
                session.AuthFailed("No account has the e-mail " + email + "!");
        }

        public void Execute(IServerSession session, SubmitPromoCodeRequest request) { }
        public void Execute(IServerSession session, SubmitMagicalSpellRequest request) { }
        public void Execute(IServerSession session, SetSettingsRequest request)
        {
            var settings = session.Player.Settings;
            settings.ProfanityFilter = request.ProfanityFilter;
            settings.ChatTimestamps = request.ChatTimestamps;
            settings.DungeonCameraSnapback = request.DungeonCameraSnapback;
            settings.AutoJoinBattles = request.AutoJoinBattles;
            settings.FullLogEvents = request.FullLogEvents;
            settings.OfflineAi = request.OfflineAi;
            session.Send(settings);
        }
        public void Execute(IServerSession session, SearchRequestPlayers request)
        {
            // The client lists the players it holds whose names start with the filter.
            foreach (var account in _accounts.Where(a => a.Name.StartsWith(request.Filter, StringComparison.OrdinalIgnoreCase)))
                session.Send(account.Player);
        }

        public void Execute(IServerSession session, PlayerTogglePvPRequest request)
        {
            string text;
            if (!session.Player.CanTogglePvP(out text))
            {
                session.Popup("Toggle PvP Failed", text, false);
                return;
            }
            session.Player.PvP = !session.Player.PvP;
            PublishChange(session.Player);
            UpdateSkullReady(session.Player);
        }

        public void Execute(IServerSession session, ToggleBattleAiRequest request)
        {
            // As the client's DoToggleBattleAiControl; a toggled player's fighters count as AI-controlled (FighterInstance.ToggledAi).
            var battle = session.Battle;
            if (battle == null)
                return;
            bool on = !battle.ToggledAiPlayers.Remove(session.Player) && battle.ToggledAiPlayers.Add(session.Player);
            foreach (var fighter in battle.Fighters.GetFightersByPlayer(session.Player) ?? new HashSet<FighterInstance>())
                fighter.ToggledAi = on;
            // The turn of the sender's active fighter, now under AI, is taken as the other AI turns are.
            var active = battle.ActiveFighter;
            if (on && active != null && active.Controller == session.Player && active.CanTakeAction)
                PlayAiTurn(battle, active);
        }
        public void Execute(IServerSession session, PlayerFriendRequest request)
        {
            var social = session.Player.Social;
            var other = FindPlayer(request.PlayerId);
            if (other == null)
                return;
            social.SetIsFriend(other, !social.IsFriend(other));
            session.Send(social);
        }

        public void Execute(IServerSession session, PlayerIgnoreRequest request)
        {
            var social = session.Player.Social;
            var other = FindPlayer(request.PlayerId);
            if (other == null)
                return;
            social.SetIsIgnored(other, !social.IsIgnored(other));
            session.Send(social);
        }

        public void Execute(IServerSession session, InspectPlayerRequest request)
        {
            var player = FindPlayer(request.PlayerId);
            if (player == null)
                return;
            session.Send(player.Titles, player.Keychain);
            session.Send(player.Items.Values.Cast<ISbNetSendable>().Concat(player.Fighters.Values));
        }

        public void Execute(IServerSession session, AuctionSetItemRequest request)
        {
            var item = AuctionItem(request.ItemId);
            string text;
            if (session.Player.CanSetItemAuction(item, request.MinBid, request.Buyout, request.Days, request.MyGuildOnly, out text))
                SetAuction(session, item.Auction, request.MinBid, request.Buyout, request.Days, request.MyGuildOnly);
        }

        public void Execute(IServerSession session, AuctionSetFighterRequest request)
        {
            var fighter = AuctionFighter(request.FighterId);
            string text;
            if (session.Player.CanSetFighterAuction(fighter, request.MinBid, request.Buyout, request.Days, request.MyGuildOnly, out text))
                SetAuction(session, fighter.Auction, request.MinBid, request.Buyout, request.Days, request.MyGuildOnly);
        }

        public void Execute(IServerSession session, AuctionCancelItemRequest request)
        {
            var item = AuctionItem(request.ItemId);
            string text;
            if (session.Player.CanCancelAuction(item, out text))
                ClearAuction(session, item.Auction);
        }

        public void Execute(IServerSession session, AuctionCancelFighterRequest request)
        {
            var fighter = AuctionFighter(request.FighterId);
            string text;
            if (session.Player.CanCancelAuction(fighter, out text))
                ClearAuction(session, fighter.Auction);
        }

        public void Execute(IServerSession session, ItemBidRequest request)
        {
            var item = AuctionItem(request.ItemId);
            string text;
            if (session.Player.CanBidOnItem(item, request.MaxBid, out text))
                Bid(session, item.Auction, request.MaxBid);
        }

        public void Execute(IServerSession session, FighterBidRequest request)
        {
            var fighter = AuctionFighter(request.FighterId);
            string text;
            if (session.Player.CanBidOnFighter(fighter, request.MaxBid, out text))
                Bid(session, fighter.Auction, request.MaxBid);
        }

        public void Execute(IServerSession session, ItemBuyoutRequest request)
        {
            var buyer = session.Player;
            var item = AuctionItem(request.ItemId);
            int cost;
            string text;
            if (buyer.Items.IsFull || !buyer.CanBuyoutItem(item, out cost, out text) || !Pay(buyer, cost))
                return;
            Sell(session, item.Auction, item.Location.Player, cost);
            item.Location.Set(buyer);
            PublishChange(item.Location);
            session.Send(item);
        }

        public void Execute(IServerSession session, FighterBuyoutRequest request)
        {
            var buyer = session.Player;
            var fighter = AuctionFighter(request.FighterId);
            int cost;
            string text;
            if (buyer.Fighters.IsFull || !buyer.CanBuyoutFighter(fighter, out cost, out text) || !Pay(buyer, cost))
                return;
            Sell(session, fighter.Auction, fighter.Player, cost);
            fighter.Player = buyer;
            PublishChange(fighter);
            session.Send(fighter);
        }

        public void Execute(IServerSession session, ItemRepairRequest request)
        {
            var item = FindItem(session.Player, request.ItemId);
            if (item != null && item.CanRepair)
                Repair(session, item);
        }

        public void Execute(IServerSession session, CraftItemRequest request)
        {
            var player = session.Player;
            var recipe = ItemRecipe.AllRecipe.FirstOrDefault(r => r.Id == request.RecipeId);
            string text;
            if (!player.CanCraftItem(recipe, request.Level, out text))
            {
                session.Popup("Craft Item Failed", text, false);
                return;
            }
            if (!Pay(player, recipe.GetCraftingCost()))
                return;
            player.Crafting.RemoveMaterials(recipe);
            if (recipe.CraftingCooldownMinutes > 0 && recipe.IsMasterwork)
                player.Crafting.NextMasterworkCraftTimeUtc = DateTime.UtcNow.AddMinutes(recipe.CraftingCooldownMinutes);
            else if (recipe.CraftingCooldownMinutes > 0)
                player.Crafting.NextCraftTimeUtc = DateTime.UtcNow.AddMinutes(recipe.CraftingCooldownMinutes);
            player.Stats.DbObj.IncrementCrafting(recipe.Rarity);
            var item = NewItem(recipe, request.Level);
            item.Location.Set(player);
            session.Send(player.Crafting, item);
            session.Send(ShowNewItemCommand.Get(item, 0));
        }

        public void Execute(IServerSession session, ItemUnequipRequest request)
        {
            var player = session.Player;
            var fighter = FindFighter(player, request.FighterId);
            EquipmentItem item;
            string text;
            if (!player.CanUnequipItem(fighter, request.Slot, out item, out text))
            {
                session.Popup("Unequip Item Failed", text, false);
                return;
            }
            item.Location.Set(player);
            session.Send(fighter.Equipment, item);
        }

        public void Execute(IServerSession session, ItemEquipSwapRequest request)
        {
            var player = session.Player;
            var fighter = FindFighter(player, request.FighterId);
            var item = FindItem(player, request.ItemId) as EquipmentItem;
            string text;
            if (!player.CanEquipItemSwap(fighter, item, request.Slot, out text))
            {
                session.Popup("Equip Fighter Failed", text, false);
                return;
            }
            var equipment = fighter.Equipment;
            var old = equipment.Get(request.Slot);
            switch (request.Slot)
            {
                case EquipmentSlot.MainHandWeapon: equipment.MainHand = (WeaponItem)item; break;
                case EquipmentSlot.OffhandWeapon: equipment.Offhand = (WeaponItem)item; break;
                case EquipmentSlot.Armor: equipment.Armor = (ArmorItem)item; break;
                case EquipmentSlot.Trinket: equipment.Trinket = (TrinketItem)item; break;
            }
            // As the client warns: using an item binds it to the account.
            item.NoDrop = true;
            session.Send(equipment);
            if (old != null)
            {
                old.Location.Set(player);
                session.Send(old);
            }
        }

        public void Execute(IServerSession session, ItemScrapRequest request)
        {
            var player = session.Player;
            var item = FindItem(player, request.ItemId);
            string text;
            if (!player.CanScrapItem(item, out text))
            {
                session.Popup("Scrap Item Failed", text, false);
                return;
            }
            var fighter = item.Location.Fighter;
            player.Money.Value += item.ScrapValue;
            DeleteItem(item, "scrapped");
            session.Send(player.Money);
            if (fighter != null)
                session.Send(fighter.Equipment);
        }

        public void Execute(IServerSession session, ItemUnbindRequest request)
        {
            var player = session.Player;
            var item = FindItem(player, request.ItemId);
            string text;
            if (!player.CanUnbindItem(item, out text))
            {
                session.Popup("Unbind Item Failed", text, false);
                return;
            }
            player.Money.Value -= item.UnbindCost;
            item.NoDrop = false;
            session.Send(player.Money, item);
        }

        public void Execute(IServerSession session, ItemConsumeRequest request)
        {
            var player = session.Player;
            var item = FindItem(player, request.ItemId) as ConsumableItem;
            var target = (PitObject)FindItem(player, request.TargetId) ?? FindFighter(player, request.TargetId);
            string text;
            if (!player.CanUseItem(item, target, out text))
            {
                session.Popup("Use Item Failed", text, false);
                return;
            }
            // Of the consumables the project has the effects of crafting supplies (their CountMeta of their CraftingMeta
            // added to the player's) and of the repair kit (its durability recovery).
            if (item.Type == ConsumableType.Crafting)
            {
                player.Crafting.Set(item.CraftingMeta, player.Crafting.Get(item.CraftingMeta) + item.CountMeta);
                DeleteItem(item, "consumed");
                session.Send(player.Crafting);
                return;
            }
            if (item.Type != ConsumableType.RepairKit)
                return;
            var repaired = (PitItem)target;
            repaired.Durability = (byte)Math.Min(100, repaired.Durability + ConsumableItem.GetRepairKitDurabilityRecovery(item.Rarity));
            DeleteItem(item, "consumed");
            session.Send(repaired);
        }

        public void Execute(IServerSession session, DeleteGateKeyRequest request)
        {
            if (session.Player.Keychain.Remove(request.KeyName))
                session.Send(session.Player.Keychain);
        }

        public void Execute(IServerSession session, ItemEnhanceRequest request)
        {
            var player = session.Player;
            var item = player.Fighters.Values.SelectMany(f => f.Equipment.GetAll()).FirstOrDefault(i => i.Id == request.ItemId);
            var relic = DungeonRelic.Get(request.RelicRarity, request.RelicStat);
            string text;
            if (!player.CanEnhanceItem(item, relic, out text))
            {
                session.Popup("Enhance Item Failed", text, false);
                return;
            }
            if (!Pay(player, relic.Rarity.GetRelicEnhanceCost()))
                return;
            item.Stats.RelicBonus = relic;
            PublishChange(item);
        }

        public void Execute(IServerSession session, FightersRepairRequest request)
        {
            var player = session.Player;
            // The items PitFighter.GetRepairAllCost counts.
            foreach (var item in request.FighterIds.Select(id => FindFighter(player, id)).Where(f => f != null)
                .SelectMany(f => f.Equipment.GetAll()).Where(i => i.CanRepair && i.Rarity > RarityType.NULL).ToArray())
                Repair(session, item);
        }

        public void Execute(IServerSession session, FighterReRollStatsRequest request) { }

        public void Execute(IServerSession session, FighterDismissRequest request)
        {
            var fighter = MyFighter(session, request.FighterId);
            string text;
            if (fighter == null || !session.Player.CanDismissFighter(fighter, out text))
                return;
            fighter.Player = null;
            PublishChange(fighter);
        }

        public void Execute(IServerSession session, FighterHireRequest request)
        {
            var player = session.Player;
            var cost = request.IsHardcore ? SilverCost.HIRE_HARDCORE_FIGHTER : SilverCost.HIRE_NORMAL_FIGHTER;
            if (player.Fighters.IsFull || !Pay(player, cost))
                return;
            var fighter = NewFighter(player, request.Type);
            fighter.IsHardcore = request.IsHardcore;
            session.Send(fighter);
            session.Send(ShowNewFighterCommand.Get(fighter));
        }

        public void Execute(IServerSession session, FighterSetVisualsRequest request)
        {
            var fighter = MyFighter(session, request.FighterId);
            if (fighter == null)
                return;
            var visuals = fighter.Visuals;
            visuals.SkinColor = request.SkinColor;
            visuals.HairColor = request.HairColor;
            visuals.HairType = request.HairType;
            visuals.Pedestal = request.Pedestal;
            visuals.Pose = request.Pose;
            visuals.Voice = request.Voice;
            visuals.HideWeapons = request.HideWeapons;
            visuals.PortraitBackground = request.PortraitBackground;
            PublishChange(visuals);
        }

        // The portrait files live on the game's portrait site; the stand-in only counts the version up.
        public void Execute(IServerSession session, FighterSetPortraitRequest request)
        {
            var fighter = MyFighter(session, request.FighterId);
            if (fighter == null || !Pay(session.Player, SilverCost.SET_PORTRAIT))
                return;
            fighter.Visuals.PortraitVersion++;
            PublishChange(fighter.Visuals);
        }

        public void Execute(IServerSession session, FighterSetNameRequest request)
        {
            var fighter = MyFighter(session, request.FighterId);
            string text;
            if (fighter == null || !session.Player.CanChangeFighterName(fighter, request.Name, out text) ||
                !Pay(session.Player, SilverCost.FIGHTER_NAME_CHANGE))
                return;
            fighter.Name = request.Name;
            PublishChange(fighter);
        }

        public void Execute(IServerSession session, FighterToggleHelmRequest request)
        {
            var fighter = MyFighter(session, request.FighterId);
            if (fighter == null)
                return;
            fighter.Visuals.ShowHelm = !fighter.Visuals.ShowHelm;
            PublishChange(fighter.Visuals);
        }

        public void Execute(IServerSession session, FighterToggleSexRequest request)
        {
            var fighter = MyFighter(session, request.FighterId);
            if (fighter == null || fighter.Race.GetRequiredSex() != SexType.NULL)
                return;
            fighter.Visuals.Sex = fighter.Sex == SexType.Female ? SexType.Male : SexType.Female;
            PublishChange(fighter.Visuals);
        }

        public void Execute(IServerSession session, FighterToggleAiRequest request)
        {
            var fighter = MyFighter(session, request.FighterId);
            if (fighter == null)
                return;
            fighter.AiControl = !fighter.AiControl;
            PublishChange(fighter);
        }

        public void Execute(IServerSession session, FighterToggleVanityRequest request)
        {
            var fighter = MyFighter(session, request.FighterId);
            // As the client's DoFighterToggleVanity: turning it on costs SHOW_VANITY; off is free, but not for the hero.
            var cost = fighter == null || fighter.Visuals.ShowVanity ? 0 : SilverCost.SHOW_VANITY;
            if (fighter == null || (cost == 0 && fighter == session.Player.Fighters.MyHero) || !Pay(session.Player, cost))
                return;
            fighter.Visuals.ShowVanity = !fighter.Visuals.ShowVanity;
            PublishChange(fighter.Visuals);
        }

        public void Execute(IServerSession session, FighterRandomNameRequest request) { }

        public void Execute(IServerSession session, FighterAscendRequest request)
        {
            var fighter = MyFighter(session, request.FighterId);
            string text;
            if (fighter == null || !session.Player.CanAscend(fighter, out text))
                return;
            // As the warning says: every level and all XP go; the Xp setter keeps level 1 of the new count.
            fighter.AscendCount++;
            fighter.Xp = 0;
            PublishChange(fighter);
        }

        public void Execute(IServerSession session, FighterEnhanceRequest request)
        {
            var fighter = MyFighter(session, request.FighterId);
            var relic = DungeonRelic.Get(request.RelicRarity, request.RelicStat);
            string text;
            if (!session.Player.CanEnhanceFighter(fighter, relic, out text))
            {
                session.Popup("Enhance Fighter Failed", text, false);
                return;
            }
            if (!Pay(session.Player, relic.Rarity.GetRelicEnhanceCost()))
                return;
            fighter.Stats.RelicBonus = relic;
            PublishChange(fighter);
        }
        public void Execute(IServerSession session, SetTitleRequest request)
        {
            // As the client's DoSetTitle: one's own titles, or any player's for a super user.
            var player = FindPlayer(request.PlayerId);
            if (player == null || (player != session.Player && !session.Player.SuperUser) || !player.Titles.Contains(request.Title))
                return;
            player.MyTitle = request.Title;
            PublishChange(player);
        }

        public void Execute(IServerSession session, ChatRequest request)
        {
            var text = request.Text.PrepareChatInput();
            if (string.IsNullOrEmpty(text))
                return;
            var command = ShowChatCommand.Get(request.Channel, text);
            command.SetSourcePlayer(session.Player);
            // Guild lines go to the guild's members through the guild, the other channels to everyone.
            if (request.Channel == ChatFilterType.Guild && session.Player.Guild != null)
                session.Player.Guild.Send(command);
            else
                foreach (var s in LoggedIn)
                    s.Send(command);
        }

        public void Execute(IServerSession session, InspectSquadRequest request)
        {
            var squad = Squads.FirstOrDefault(s => s.Id == request.SquadId);
            if (squad != null)
                session.Send(squad.Fighters);
        }

        public void Execute(IServerSession session, SquadDeployRequest request)
        {
            var player = session.Player;
            var node = FindNode(request.CheckpointDungeonId, request.CheckpointX, request.CheckpointY);
            var fighters = new[] { request.FighterIdA, request.FighterIdB, request.FighterIdC }
                .Select(id => FindFighter(player, id)).ToArray();
            string text = player.Map.ContainsCheckpoint(node) ? null : "You have not explored that checkpoint!";
            if (text != null || !player.CanDeploySquad(node, fighters[0], fighters[1], fighters[2], out text) ||
                !PitUtility.ValidateSquad(3, 3, true, player, fighters, out text))
            {
                session.Popup("Deploy Squad Failed", text, false);
                return;
            }
            var squad = new PitSquad(isServer: true)
            {
                Id = ++_lastId, Name = GreekLetters.GetUniqueName(_deployed++), Player = player,
                LeaderRace = fighters[0].Visuals.Race, LeaderSex = fighters[0].Visuals.Sex,
            };
            squad.MyDungeon = node.Dungeon;
            squad.Node = node;
            foreach (var fighter in fighters)
                fighter.Squad = squad;
            squad.State.GoIdle(false);
            squad.IsSkullReady = IsSkullReady(squad);
            // Each fighter sends its squad first, and the squad its player and dungeon.
            session.Send(fighters);
        }

        public void Execute(IServerSession session, SquadAttackRequest request)
        {
            var squad = MySquad(session, request.SquadId);
            var enemy = Squads.FirstOrDefault(s => s.Id == request.EnemySquadId);
            string text;
            if (session.Player.CanSquadAttack(squad, enemy, out text))
            {
                squad.Server.SetPendingAttackTarget(enemy);
                StartBattle(squad);
            }
            else
                session.Popup("Attack Failed", text, false);
        }

        public void Execute(IServerSession session, SquadDestroyResourceRequest request)
        {
            var squad = MySquad(session, request.SquadId);
            var node = squad?.Node;
            string text;
            if (!session.Player.CanSquadDestroyResource(squad, node?.Resource, out text))
            {
                session.Popup("Destroy Resource Failed", text, false);
                return;
            }
            squad.Server.DestroyingResource = true;
            node.Resource.Node = null;
            OnNodePrivateChanged(node);
        }

        public void Execute(IServerSession session, SquadExitRequest request)
        {
            var squad = MySquad(session, request.SquadId);
            string text;
            if (!session.Player.CanSquadExit(squad, out text))
            {
                session.Popup("Recall Squad Failed", text, false);
                return;
            }
            squad.MyDungeon.SendToWatchers(squad.Node, DeleteSquadCommand.Get(squad.Id));
            var fighters = squad.Fighters.ToArray();
            foreach (var fighter in fighters)
                fighter.Squad = null;
            squad.OnDelete();
            session.Send(fighters);
            if (session.SelectedSquad == squad)
            {
                session.SelectedSquad = null;
                session.Send(DungeonExitCommand.Get());
            }
        }

        public void Execute(IServerSession session, SquadGuardRequest request)
        {
            var squad = MySquad(session, request.SquadId);
            string text;
            if (!session.Player.CanSquadGuard(squad, out text))
            {
                session.Popup("Guard Failed", text, false);
                return;
            }
            squad.State.SetAction(SquadAction.IdleAndGuarding);
            squad.State.Publish();
        }

        public void Execute(IServerSession session, SquadUnGuardRequest request)
        {
            var squad = Squads.FirstOrDefault(s => s.Id == request.SquadId);
            if (session.Player.CanSquadUnGuard(squad))
                squad.State.StopGuarding();
        }

        public void Execute(IServerSession session, SquadMoveRequest request)
        {
            var squad = MySquad(session, request.SquadId);
            if (squad != null)
                squad.State.SetMoveTarget(request.NodeX == byte.MaxValue ? null : squad.MyDungeon.GetNode(request.NodeX, request.NodeY), request.Option, true);
        }

        public void Execute(IServerSession session, SquadFollowRequest request)
        {
            var squad = MySquad(session, request.SquadId);
            if (squad != null)
                squad.State.SetFollowTarget(Squads.FirstOrDefault(s => s.Id == request.TargetId), true);
        }

        public void Execute(IServerSession session, SquadSearchRequest request)
        {
            var squad = MySquad(session, request.SquadId);
            string text;
            if (session.Player.CanSquadSearch(squad, out text))
                SetSquadAction(squad, SquadAction.Searching);
            else
                session.Popup("Search Failed", text, false);
        }

        public void Execute(IServerSession session, SquadCancelActionRequest request)
        {
            var squad = MySquad(session, request.SquadId);
            if (squad == null || !squad.State.CanCancelAction)
                return;
            squad.Server.SetPendingAttackTarget(null);
            squad.State.CancelAllAction();
        }

        public void Execute(IServerSession session, SquadStudyResourceRequest request) { }
        public void Execute(IServerSession session, SquadStudyRelicRequest request) { }
        public void Execute(IServerSession session, SquadTeleportResourceRequest request) { }
        public void Execute(IServerSession session, SquadTeleportRelicRequest request) { }
        public void Execute(IServerSession session, SquadHarvestRequest request)
        {
            var squad = MySquad(session, request.SquadId);
            string text;
            if (session.Player.CanSquadHarvestResource(squad, squad?.Node?.Resource, out text))
                SetSquadAction(squad, SquadAction.Harvesting);
            else
                session.Popup("Harvest Failed", text, false);
        }
        public void Execute(IServerSession session, SquadCaptureTerritoryRequest request)
        {
            var player = session.Player;
            var squad = MySquad(session, request.SquadId);
            int cost;
            string text;
            if (!player.CanSquadCaptureTerritory(squad, out cost, out text))
            {
                session.Popup("Capture Tile", text, false);
                return;
            }
            // Another guild's tile is only released early, for the cost the client accepted.
            if (cost > 0 && (!request.UncaptureWithSilvers || !Pay(player, cost)))
                return;
            var node = squad.Node;
            var old = node.TerritoryGuild;
            node.TerritoryGuild = cost > 0 ? null : player.Guild;
            OnNodePrivateChanged(node);
            foreach (var guild in new[] { old, node.TerritoryGuild }.Where(g => g != null))
                SendConquest(guild);
        }

        public void Execute(IServerSession session, SquadSetCombatPriorityRequest request)
        {
            var squad = MySquad(session, request.SquadId);
            if (squad == null)
                return;
            squad.CombatPriority = request.CombatPriority;
            PublishChange(squad);
        }

        public void Execute(IServerSession session, InspectQuestRequest request)
        {
            var quest = QuestsOf(session.Player).FirstOrDefault(q => q.Id == request.QuestId);
            if (quest != null)
                session.Send(quest.GetStoryCommand());
        }

        public void Execute(IServerSession session, SquadSelectRequest request)
        {
            var squad = MySquad(session, request.SquadId);
            if (squad == null || !squad.GetCanSelect(session.Player))
                return;
            session.SelectedSquad = squad;
            if (session.SelectedDungeon != squad.MyDungeon)
                session.OnNewDungeon(squad.MyDungeon, new HashSet<ISbNetSendable>());
            Show(session);
            session.Send(DungeonEnterCommand.Get(squad));
        }

        public void Execute(IServerSession session, BattleJoinRequest request)
        {
            var battle = _battles.FirstOrDefault(b => b.Id == request.BattleId);
            if (battle != null)
                Join(session, battle);
        }

        public void Execute(IServerSession session, BattleExitRequest request)
        {
            var battle = session.Battle;
            if (battle == null)
                return;
            var mine = battle.Fighters.GetFightersByPlayer(session.Player);
            // Giving up is a death (as BattleFighterExitCommand applies it on the client).
            if (request.GiveUp && mine != null)
                foreach (var fighter in mine)
                {
                    fighter.MyBattleReport.GaveUp = true;
                    fighter.SetHealth(0);
                    fighter.SetActionTime(0);
                    fighter.MyLoc.SetFighter(null);
                    SendToBattle(battle, BattleFighterExitCommand.Get(fighter, true, false));
                }
            session.Battle = null;
            session.Send(BattleExitCommand.Get());
            // The stand-in has no AI to fight on, so the battle ends when no player is left in it.
            if (!LoggedIn.Any(s => s.Battle == battle))
                EndBattle(battle);
        }

        public void Execute(IServerSession session, BattleActionRequest request)
        {
            var battle = session.Battle;
            var fighter = battle == null ? null : battle.ActiveFighter;
            // As the client's DoBattleAction: the active fighter, controlled by the sender and not by the AI, can act.
            if (fighter == null || fighter.Id != request.FighterId || fighter.Controller != session.Player)
                return;
            if (!fighter.IsAiControlled && fighter.CanTakeAction && Act(battle, fighter, request.Action))
                NextTurn(battle, fighter);
            else
            {
                // Not taken or not applied: the turn is handed back, so the client's pending action clears.
                var command = new SetBattleActiveFighterCommand();
                command.Set(fighter);
                session.Send(command);
            }
        }
        public void Execute(IServerSession session, InspectGuildMembersRequest request)
        {
            var guild = FindGuild(request.GuildId);
            if (guild != null)
                session.Send(guild.Members.Values);
        }

        public void Execute(IServerSession session, GuildCreateRequest request)
        {
            var player = session.Player;
            var name = request.Name.PrepareName(true);
            string text;
            if (player.Guild != null || !name.IsGuildNameValid(out text) ||
                _guilds.Any(g => g.Name.Equals(name, StringComparison.OrdinalIgnoreCase)) || !Pay(player, SilverCost.CREATE_GUILD))
                return;
            var guild = new PitGuild { Id = ++_lastId, Name = name };
            NewGuildHall(guild);
            _guilds.Add(guild);
            SetGuild(player, guild, GuildRankType.Leader);
            Send(guild);
        }

        public void Execute(IServerSession session, GuildSetMotdRequest request)
        {
            var guild = session.Player.Guild;
            string text;
            if (!session.Player.CanSetGuildMotd(out text))
                return;
            guild.PublicMotd = request.PublicMotd.PrepareGuildMotd();
            guild.PrivateMotd = request.PrivateMotd.PrepareGuildMotd();
            PublishChange(guild);
            foreach (var member in guild.Members.Values)
                member.Send(guild.GetSetPrivateMotdCommand());
        }

        public void Execute(IServerSession session, GuildChangeBannerRequest request)
        {
            var player = session.Player;
            var guild = FindGuild(request.GuildId);
            string text;
            if (!player.CanChangeGuildBanner(guild, request.Banner, out text) || !Pay(player, SilverCost.SET_GUILD_BANNER))
                return;
            guild.Banner = request.Banner;
            PublishChange(guild);
        }

        public void Execute(IServerSession session, GuildInviteRequest request)
        {
            var target = FindPlayer(request.PlayerId);
            var guild = session.Player.Guild;
            string text;
            if (!session.Player.CanGuildInvite(target, out text))
                return;
            _invites.Add(Tuple.Create(target, guild));
            // The invite names the guild, so the guild goes first.
            target.Send(guild);
            target.Send(ShowGuildInviteCommand.Get(guild));
        }

        public void Execute(IServerSession session, GuildInviteAcceptRequest request)
        {
            var guild = FindGuild(request.GuildId);
            if (_invites.Remove(Tuple.Create(session.Player, guild)) && session.Player.Guild == null && !guild.IsFull)
                SetGuild(session.Player, guild, GuildRankType.Recruit);
        }

        public void Execute(IServerSession session, GuildInviteRejectRequest request)
        {
            _invites.Remove(Tuple.Create(session.Player, FindGuild(request.GuildId)));
        }

        public void Execute(IServerSession session, GuildLeaveRequest request)
        {
            if (session.Player.Guild != null)
                SetGuild(session.Player, null, GuildRankType.NULL);
        }

        public void Execute(IServerSession session, GuildLockdownRequest request)
        {
            var player = session.Player;
            string text;
            if (!player.CanLockdownGuild(out text) || !Pay(player, SilverCost.GUILD_LOCKDOWN))
                return;
            // As the client's offer says: "Lockdown active for 7.0 hours every 24 hours".
            player.Guild.LockdownEndTimeUtc = DateTime.UtcNow.AddHours(7);
            player.Guild.NextLockdownTimeUtc = DateTime.UtcNow.AddHours(24);
            PublishChange(player.Guild);
        }

        public void Execute(IServerSession session, GuildKickRequest request)
        {
            var target = FindPlayer(request.PlayerId);
            string text;
            if (session.Player.CanGuildAction(target, out text))
                SetGuild(target, null, GuildRankType.NULL);
        }

        public void Execute(IServerSession session, GuildPromoteRequest request)
        {
            var me = session.Player;
            var target = FindPlayer(request.PlayerId);
            string text;
            if (target == null || target.GuildRank >= GuildRankType.Leader || !me.CanGuildAction(target, out text))
                return;
            target.GuildRank++;
            PublishChange(target);
            // As the client warns: making a new Leader abandons guild ownership.
            if (target.GuildRank == GuildRankType.Leader && me.Guild == target.Guild)
            {
                me.GuildRank = GuildRankType.Commander;
                PublishChange(me);
            }
        }

        public void Execute(IServerSession session, GuildDemoteRequest request)
        {
            var target = FindPlayer(request.PlayerId);
            string text;
            if (target == null || target.GuildRank <= GuildRankType.Recruit || target.GuildRank >= GuildRankType.Leader ||
                !session.Player.CanGuildAction(target, out text))
                return;
            target.GuildRank--;
            PublishChange(target);
        }

        public void Execute(IServerSession session, GuildHallDeployRequest request)
        {
            var player = session.Player;
            var node = FindNode(request.DungeonId, request.NodeX, request.NodeY);
            DungeonNode entrance, exit, exitDestination;
            string text;
            if (!player.CanDeployGuildHallServer(node, out entrance, out exit, out exitDestination, out text))
            {
                session.Popup("Place Guild Hall Failed", text, false);
                return;
            }
            var guild = player.Guild;
            if (guild.Money.Value < SilverCost.DEPLOY_GUILD_HALL)
                return;
            guild.Money.Value -= SilverCost.DEPLOY_GUILD_HALL;
            node.PortalDestination = entrance;
            exit.PortalDestination = exitDestination;
            guild.DeployDungeon = node.Dungeon;
            PublishChange(guild.Money);
            PublishChange(guild);
            OnNodeLayoutChanged(node);
            OnNodeLayoutChanged(exit);
        }

        public void Execute(IServerSession session, GuildHallRecallRequest request)
        {
            var guild = session.Player.Guild;
            string text;
            if (!session.Player.CanRecallGuildHall(out text))
                return;
            foreach (var portal in guild.GuildHallDungeon.PortalNodes.Concat(new[] { guild.EntranceNode }).ToArray())
            {
                portal.PortalDestination = null;
                OnNodeLayoutChanged(portal);
            }
            guild.DeployDungeon = null;
            PublishChange(guild);
        }

        public void Execute(IServerSession session, GuildHallEditRequest request)
        {
            var player = session.Player;
            var node = FindNode(request.DungeonId, request.NodeX, request.NodeY);
            string text;
            if (!player.CanEditGuildHall(node, request.Edit, request.Dir, request.Map, out text))
            {
                session.Popup("Edit Guild Hall Failed", text, false);
                return;
            }
            var guild = player.Guild;
            var cost = request.Edit.GetCost(node, request.Dir, request.Map);
            // ThePit.Logic has no code that says what a swap exchanges, so a swap is only printed.
            if (cost > guild.Money.Value || request.Edit == GuildHallEdit.SwapRoom)
                return;
            guild.Money.Value -= cost;
            var target = node.GetNeighbor(request.Dir);
            var changed = new HashSet<DungeonNode> { node };
            if (request.Edit == GuildHallEdit.DestroyRoom)
            {
                changed.UnionWith(target.Neighbors);
                AddRooms(guild.Stats, target.Map, -1);
                target.Reset(true);
            }
            else if (request.Edit == GuildHallEdit.TogglePath && target != null)
                node.SetIsConnected(request.Dir, false);
            else
            {
                target = node.Connect(request.Dir);
                if (request.Edit == GuildHallEdit.BuildRoom)
                {
                    target.SetAsGuildHall(request.Map);
                    AddRooms(guild.Stats, request.Map, 1);
                }
            }
            changed.Add(target);
            PublishChange(guild.Money);
            PublishChange(guild.Stats);
            foreach (var changedNode in changed)
                OnNodeLayoutChanged(changedNode);
            foreach (var s in LoggedIn.Where(s => s.SelectedDungeon == node.Dungeon))
                Show(s);
        }
        public void Execute(IServerSession session, GuildToggleSeeInvitesRequest request)
        {
            session.Player.IgnoreGuildInvites = !session.Player.IgnoreGuildInvites;
            PublishChange(session.Player);
        }

        public void Execute(IServerSession session, GuildDepositRequest request)
        {
            var player = session.Player;
            if (player.Guild == null || request.Silvers <= 0 || !Pay(player, request.Silvers))
                return;
            player.Guild.Money.Value += request.Silvers;
            PublishChange(player.Guild.Money);
        }

        public void Execute(IServerSession session, CapIncreaseFightersRequest request)
        {
            var player = session.Player;
            if (!player.Caps.CanIncreaseFighters || !Pay(player, player.Caps.IncreaseFightersCost))
                return;
            player.Caps.IncreaseFighters();
            session.Send(player.Caps);
        }

        public void Execute(IServerSession session, CapIncreaseItemsRequest request)
        {
            var player = session.Player;
            var caps = player.Caps;
            if (!caps.CanIncreaseItems || !Pay(player, caps.IncreaseItemsCost))
                return;
            caps.IncreaseItems();
            session.Send(caps);
        }

        public void Execute(IServerSession session, CapIncreaseSquadsRequest request)
        {
            var player = session.Player;
            var caps = player.Caps;
            if (!caps.CanIncreaseSquads || !Pay(player, caps.IncreaseSquadsCost))
                return;
            caps.IncreaseSquads();
            session.Send(caps);
        }

        // Every auction the player may bid on: none exclusive to another guild.
        public void Execute(IServerSession session, AuctionsEndingSoonRequest request)
        {
            session.Send(ForSale(g => g == null || g == session.Player.Guild));
        }

        public void Execute(IServerSession session, AuctionsGuildExclusiveRequest request)
        {
            if (session.Player.Guild != null)
                session.Send(ForSale(g => g == session.Player.Guild));
        }

        public void Execute(IServerSession session, SearchRequestFighters request)
        {
            session.Send(_accounts.SelectMany(a => a.Player.Fighters.Values).Where(f => f.IsForSale && request.Query.IsValid(f)));
        }

        public void Execute(IServerSession session, SearchRequestItems request)
        {
            session.Send(_accounts.SelectMany(a => a.Player.Items.Values).Where(i => i.IsForSale && request.Query.IsValid(i)));
        }

        // Super requests: each must check the sender's rights (session.StaffMember / Player.SuperUser).
        public void Execute(IServerSession session, SuperSilenceRequest request) { }
        public void Execute(IServerSession session, SuperBanRequest request)
        {
            var player = SuperTarget(session, request.PlayerId);
            if (player == null)
                return;
            // The panel's BAN button reads UN-BAN once banned: the same request undoes it.
            player.ModStatus.Banned = !player.ModStatus.Banned;
            SendSuper(session, player.ModStatus);
        }

        public void Execute(IServerSession session, SuperEchoRequest request)
        {
            var player = SuperTarget(session, request.PlayerId);
            if (player == null)
                return;
            player.ModStatus.Echoed = !player.ModStatus.Echoed;
            SendSuper(session, player.ModStatus);
        }

        public void Execute(IServerSession session, SuperJoinGuildRequest request)
        {
            var guild = SuperGuild(session, request.GuildId);
            if (guild != null)
                SetGuild(session.Player, guild, GuildRankType.Recruit);
        }

        public void Execute(IServerSession session, SuperSetCapsRequest request)
        {
            var player = SuperTarget(session, request.PlayerId);
            if (player == null)
                return;
            player.Caps.Fighters = request.Fighters;
            player.Caps.Items = request.Items;
            SendSuper(session, player.Caps);
        }

        public void Execute(IServerSession session, SuperAddMoneyRequest request)
        {
            var player = SuperTarget(session, request.PlayerId);
            if (player == null)
                return;
            player.Money.Value += request.Amount;
            SendSuper(session, player.Money);
        }

        public void Execute(IServerSession session, SuperRemoveMoneyRequest request)
        {
            var player = SuperTarget(session, request.PlayerId);
            if (player == null)
                return;
            player.Money.Value -= request.Amount;
            SendSuper(session, player.Money);
        }

        public void Execute(IServerSession session, SuperAddTitleRequest request)
        {
            var player = SuperTarget(session, request.PlayerId);
            if (player != null && player.Titles.Add(request.Title))
                SendSuper(session, player.Titles);
        }

        public void Execute(IServerSession session, SuperRemoveTitleRequest request)
        {
            var player = SuperTarget(session, request.PlayerId);
            if (player != null && player.Titles.Remove(request.Title))
                SendSuper(session, player.Titles);
        }

        public void Execute(IServerSession session, SuperGuildSetNameRequest request)
        {
            var guild = SuperGuild(session, request.GuildId);
            if (guild == null)
                return;
            guild.Name = request.Name;
            SendSuper(session, guild);
        }

        public void Execute(IServerSession session, SuperGuildClearMotdRequest request)
        {
            var guild = SuperGuild(session, request.GuildId);
            if (guild == null)
                return;
            guild.PublicMotd = string.Empty;
            guild.PrivateMotd = string.Empty;
            SendSuper(session, guild);
            foreach (var member in guild.Members.Values)
                member.Send(guild.GetSetPrivateMotdCommand());
        }

        public void Execute(IServerSession session, SuperItemSetNameRequest request)
        {
            var item = SuperItem(session, request.ItemId);
            if (item == null)
                return;
            item.Name = request.Name;
            SendSuper(session, item);
        }

        public void Execute(IServerSession session, SuperFighterCloneRequest request) { }
        public void Execute(IServerSession session, SuperItemCloneRequest request) { }
        public void Execute(IServerSession session, SuperFighterEnhanceRequest request)
        {
            var fighter = SuperFighter(session, request.FighterId);
            if (fighter == null)
                return;
            fighter.Stats.RelicBonus = DungeonRelic.Get(request.RelicRarity, request.RelicStat);
            SendSuper(session, fighter);
        }

        public void Execute(IServerSession session, SuperItemEnhanceRequest request)
        {
            var item = SuperItem(session, request.ItemId) as EquipmentItem;
            if (item == null)
                return;
            item.Stats.RelicBonus = DungeonRelic.Get(request.RelicRarity, request.RelicStat);
            SendSuper(session, item);
        }

        public void Execute(IServerSession session, SuperFighterMoveRequest request)
        {
            var fighter = SuperFighter(session, request.FighterId);
            var to = FindPlayer(request.PlayerName);
            if (fighter == null || to == null)
                return;
            fighter.Player = to;
            SendSuper(session, fighter, to);
        }

        public void Execute(IServerSession session, SuperItemMoveRequest request)
        {
            var item = SuperItem(session, request.ItemId);
            var to = FindPlayer(request.PlayerName);
            if (item == null || to == null)
                return;
            item.Location.Set(to);
            SendSuper(session, item, to);
        }

        public void Execute(IServerSession session, SuperFighterModStatRequest request)
        {
            var fighter = SuperFighter(session, request.FighterId);
            if (fighter == null)
                return;
            fighter.Stats.Set(request.Stat, request.Value);
            SendSuper(session, fighter);
        }

        public void Execute(IServerSession session, SuperFighterModRarityRequest request)
        {
            var fighter = SuperFighter(session, request.FighterId);
            if (fighter == null)
                return;
            fighter.Rarity = request.Rarity;
            SendSuper(session, fighter);
        }

        public void Execute(IServerSession session, SuperFighterModTypeRequest request)
        {
            var fighter = SuperFighter(session, request.FighterId);
            if (fighter == null)
                return;
            fighter.Type = request.Type;
            fighter.IsHardcore = request.IsHardcore;
            SendSuper(session, fighter);
        }

        public void Execute(IServerSession session, SuperFighterModRaceRequest request)
        {
            var fighter = SuperFighter(session, request.FighterId);
            if (fighter == null)
                return;
            fighter.Visuals.Race = request.Race;
            SendSuper(session, fighter);
        }

        public void Execute(IServerSession session, SuperFighterModLevelRequest request)
        {
            var fighter = SuperFighter(session, request.FighterId);
            if (fighter == null)
                return;
            fighter.Xp = LevelHelper.GetXp(request.Level, fighter.AscendCount);
            SendSuper(session, fighter);
        }

        public void Execute(IServerSession session, SuperItemModStatRequest request)
        {
            var item = SuperItem(session, request.ItemId) as EquipmentItem;
            if (item == null)
                return;
            item.Stats.Set(request.Stat, request.Value);
            SendSuper(session, item);
        }

        public void Execute(IServerSession session, SuperItemModRarityRequest request)
        {
            var item = SuperItem(session, request.ItemId);
            if (item == null)
                return;
            item.Rarity = request.Rarity;
            SendSuper(session, item);
        }

        public void Execute(IServerSession session, SuperItemModLevelRequest request)
        {
            var item = SuperItem(session, request.ItemId);
            if (item == null)
                return;
            item.Level = (byte)request.Level;
            SendSuper(session, item);
        }

        public void Execute(IServerSession session, SuperItemModEnchantRequest request)
        {
            var item = SuperItem(session, request.ItemId) as EquipmentItem;
            if (item == null)
                return;
            item.Enchant = request.Enchant;
            SendSuper(session, item);
        }


        // Mail requests run through the players' ServerPlayerMailbox.
        public void Execute(IServerSession session, MailGetPageRequest request)
        {
            var page = session.Player.ServerMailbox.GetPageCommand(request.Page);
            if (page == null)
                return;
            // The page refers to senders and items by id, so they go first.
            session.Send(page.Values.Select(m => (ISbNetSendable)m.Sender)
                .Concat(page.Values.Select(m => m.AttachedItem)).Where(o => o != null));
            session.Send(page);
        }

        public void Execute(IServerSession session, MailSendRequest request)
        {
            var from = session.Player;
            var to = FindPlayer(request.ReceiverId);
            var item = from.Items.Values.FirstOrDefault(i => i.Id == request.ItemId);
            string text;
            if (!from.CanSendMail(to, request.Silvers, item, out text))
            {
                session.Popup("Send Mail Failed", text, false);
                return;
            }
            // The silvers and the fee CanSendMail and the client count: none to staff, else SilverCost's with or without an item.
            from.Money.Value -= request.Silvers + (to.StaffMember ? 0 : item == null ? SilverCost.SEND_MAIL_FEE_NO_ITEM : SilverCost.SEND_MAIL_FEE_WITH_ITEM);
            session.Send(from.Money);
            if (item != null)
            {
                item.Location.SetInMailbox();
                session.Send(item.Location);
            }
            Deliver(to, from, request.Subject, request.Body, request.Silvers, item, PlayerMailDays);
        }

        public void Execute(IServerSession session, MailSendGuildRequest request)
        {
            string text;
            if (!session.Player.CanSendGuildMail(FindGuild(request.GuildId), out text))
                return;
            session.Player.Money.Value -= SilverCost.SEND_MAIL_FEE_GUILD;
            session.Send(session.Player.Money);
            foreach (var to in _accounts.Select(a => a.Player).Where(p => p.Guild != null && p.Guild.Id == request.GuildId && p.GuildRank >= request.MinRank))
                Deliver(to, session.Player, request.Subject, request.Body, 0, null, request.ExpireInDays);
        }

        public void Execute(IServerSession session, MailSendEveryoneRequest request)
        {
            if (!session.StaffMember)
                return;
            foreach (var account in _accounts)
                Deliver(account.Player, session.Player, request.Subject, request.Body, 0, null, request.ExpireInDays);
        }

        public void Execute(IServerSession session, MailReadRequest request)
        {
            var box = session.Player.ServerMailbox;
            var mail = box.Get(request.MailId);
            if (mail == null)
                return;
            mail.IsNew = false;
            box.OnChanged();
            session.Send(ShowMailCommand.Get(mail.Id, mail.BodyTemp));
        }

        public void Execute(IServerSession session, MailDeleteRequest request)
        {
            var box = session.Player.ServerMailbox;
            if (box.Delete(this, request.MailId))
                session.Send(ClearMailboxCommand.Get(box.NewMailCount));
        }

        public void Execute(IServerSession session, MailTakeAttachmentRequest request)
        {
            var player = session.Player;
            var box = player.ServerMailbox;
            var mail = box.Get(request.MailId);
            string text;
            if (!player.CanTakeAttachment(mail, out text))
            {
                session.Popup("Take Attachment Failed", text, false);
                return;
            }
            if (mail.AttachedItem != null)
            {
                mail.AttachedItem.Location.Set(player);
                session.Send(mail.AttachedItem.Location);
            }
            player.Money.Value += mail.Silvers;
            session.Send(player.Money);
            mail.Silvers = 0;
            mail.ItemId = int.MinValue;
            mail.SetAttachedItem(null);
            // As the client does: a mail whose attachment is taken expires within three days.
            if (mail.ExpireTimeUtc > DateTime.UtcNow.AddDays(3))
                mail.ExpireTimeUtc = DateTime.UtcNow.AddDays(3);
            box.OnChanged();
            session.Send(ClearMailboxCommand.Get(box.NewMailCount));
        }

        public void Execute(IServerSession session, PinItemRequest request)
        {
            var item = FindItem(session.Player, request.ItemId);
            if (item != null && item.PinnedOrder <= 0)
                item.PinnedOrder = PitConstants.GetNextPinSortValue();
        }

        public void Execute(IServerSession session, PinFighterRequest request)
        {
            var fighter = MyFighter(session, request.FighterId);
            if (fighter != null && fighter.PinnedOrder <= 0)
                fighter.PinnedOrder = PitConstants.GetNextPinSortValue();
        }

        public void Execute(IServerSession session, UnPinItemRequest request)
        {
            var item = FindItem(session.Player, request.ItemId);
            if (item != null)
                item.PinnedOrder = 0;
        }

        public void Execute(IServerSession session, UnPinFighterRequest request)
        {
            var fighter = MyFighter(session, request.FighterId);
            if (fighter != null)
                fighter.PinnedOrder = 0;
        }

        #endregion

        #region Mail

        void Deliver(PitPlayer to, PitPlayer from, string subject, string body, int silvers, PitItem item, int days)
        {
            var now = DateTime.UtcNow;
            var mail = new MailItem
            {
                Id = ++_lastId,
                Subject = subject ?? string.Empty,
                Silvers = silvers,
                SenderId = from.Id,
                ItemId = item == null ? int.MinValue : item.Id,
                SendTimeUtc = now,
                ExpireTimeUtc = now.AddDays(days),
                BodyHash = (body ?? string.Empty).GetHashCode(),
                BodyLength = (body ?? string.Empty).Length,
            };
            mail.SetSender(from);
            mail.SetBody(body ?? string.Empty);
            mail.SetAttachedItem(item);
            to.ServerMailbox.Add(mail);
            to.Send(ClearMailboxCommand.Get(to.ServerMailbox.NewMailCount));
        }

        #endregion

        #region Dungeons and squads

        /// <summary>The Old Mine; and every squad, as the dungeons' own Squads hold them.</summary>
        public readonly PitDungeon Dungeon;
        IEnumerable<PitSquad> Squads { get { return GetDungeons().SelectMany(d => d.Squads.Values); } }
        readonly DungeonPathfinder _pathfinder = new DungeonPathfinder();
        int _deployed;

        /// <summary>
        /// A few rooms in the middle of the grid: a quick-travel checkpoint, the hall beside it, a wood supply (full,
        /// ready to harvest) east of the hall and a relic north of it.
        /// </summary>
        PitDungeon NewDungeon()
        {
            var dungeon = new PitDungeon(isServer: true)
            {
                Id = ++_lastId, Name = "Old Mine", Level = 1, Region = "Lowlands", MapX = 10, MapY = 10,
                WorldMapVisualMap = MapType.Cave, WorldMapVisualWeather = MapWeather.Normal,
            };
            var gate = dungeon.GetCenterNode();
            var hall = gate.Connect(Direction.E);
            var mine = hall.Connect(Direction.E);
            var shrine = hall.Connect(Direction.N);
            NameRooms(MapType.Cave, (gate, "Gate"), (hall, "Hall"), (mine, "Mine"), (shrine, "Shrine"));
            gate.Checkpoint = CheckpointType.QuickTravel;
            mine.Resource = DungeonResource.Get(RarityType.R1, CraftingMaterial.Wood);
            mine.Resource.PercentFull = 100;
            shrine.Relic = DungeonRelic.Get(RarityType.R1, StatType.Attack);
            // The battles job's opponent: the mine's spawn point and the AI squad it spawned there.
            Spawn(mine, new PitSpawnPoint { Faction = DireFaction.TheBane, AiType = FighterAiType.Minion, MinionRaceOverride = RaceType.Skeleton });
            return dungeon;
        }

        static void NameRooms(MapType map, params (DungeonNode node, string name)[] rooms)
        {
            foreach (var (node, name) in rooms)
            {
                node.Name = name;
                node.Map = map;
                node.Weather = MapWeather.Normal;
            }
        }

        /// <summary>
        /// Sets a squad's timed action and sends its state. ThePit.Logic has no duration and no outcome for a search or a
        /// harvest: the action runs until cancelled and yields nothing.
        /// </summary>
        static void SetSquadAction(PitSquad squad, SquadAction action)
        {
            squad.State.SetAction(action, 0);
            squad.State.Publish();
        }

        static PitSquad MySquad(IServerSession session, int squadId)
        {
            return session.Player.Squads.Values.FirstOrDefault(s => s.Id == squadId);
        }

        /// <summary>The room at x, y of the dungeon with that id (a guild's hall too); null when there is no such dungeon.</summary>
        DungeonNode FindNode(int dungeonId, int x, int y)
        {
            return GetDungeons().Where(d => d.Id == dungeonId).Select(d => d.GetNode(x, y)).FirstOrDefault();
        }

        /// <summary>
        /// Sends a session what its player's squads in its dungeon see: each room in sight the first time, and each
        /// squad in those rooms, with its room and state, the first time it is in sight.
        /// </summary>
        void Show(IServerSession session)
        {
            var tested = new HashSet<ISbNetSendable>();
            var sight = session.Player.Squads.Values.Where(s => s.Node != null && s.MyDungeon == session.SelectedDungeon)
                .SelectMany(s => s.Node.GetVisibleNodes()).Distinct().ToArray();
            foreach (var node in sight.Where(n => !session.HasSeenNode(n)))
                session.TryRefresh(node, tested);
            foreach (var squad in sight.SelectMany(n => n.Squads.Values).Where(s => session.MyVisibleSquads.Add(s)).ToArray())
            {
                squad.SendTo(session, tested);
                session.Send(squad.GetSetNodeCommand());
                session.Send(squad.State.GetSetStateCommand());
            }
        }

        /// <summary>
        /// Called from the game loop: the battles' AI turns (PlayAiTurns); an idle squad with a move or follow target
        /// starts a step toward it, which takes the squad's move time; a finished step puts the squad, and the relic or
        /// resource it moves, in the next room.
        /// </summary>
        public void Update()
        {
            PlayAiTurns();
            bool moved = false;
            foreach (var squad in Squads.ToArray())
            {
                var state = squad.State;
                var from = squad.Node;
                if (state.IsMoving && !state.ActionTime.IsActive)
                {
                    var to = from.GetNeighbor(state.Action.GetDirection());
                    if (state.Action.IsMovingRelic() && from.Relic != null)
                        from.Relic.Node = to;
                    if (state.Action.IsMovingResource() && from.Resource != null)
                        from.Resource.Node = to;
                    squad.Node = to;
                    squad.MyDungeon.SendToWatchers(to, squad.GetSetNodeCommand());
                    OnNodePrivateChanged(from);
                    OnNodePrivateChanged(to);
                    state.GoIdle(false);
                    moved = true;
                }
                if (!state.IsIdle)
                    continue;
                var target = state.FollowTarget != null ? state.FollowTarget.Node : state.MoveTarget;
                var step = target == null || target == squad.Node || target.Dungeon != squad.MyDungeon ? null : _pathfinder.GetNextStep(squad.Node, target);
                if (step != null)
                {
                    var dir = squad.Node.GetNeighborDirection(step);
                    state.SetMoveAction(dir, squad.GetMoveTime(state.MoveOption), state.MoveOption);
                    squad.MyDungeon.SendToWatchers(squad.Node, squad.GetShowMoveCommand(dir));
                }
                else if (state.MoveTarget != null)
                    state.SetMoveTarget(null, state.MoveOption, true);
                if (step != null || squad.Node != from)
                    state.Publish();
            }
            if (moved)
                foreach (var s in LoggedIn.Where(s => s.SelectedDungeon != null))
                    Show(s);
        }

        #endregion

        #region Broadcast

        public void Send(ISbNetCommand command)
        {
            foreach (var s in LoggedIn)
                s.Send(command);
        }

        public void Send(ISbNetSendable obj)
        {
            obj.SendTo(LoggedIn);
        }

        public void Send(ChatFilterType channel, string text, ISbNetSendable contextA, ISbNetSendable contextB = null, ISbNetSendable contextC = null)
        {
            Send(ShowChatCommand.Get(channel, text, contextA, contextB, contextC));
        }

        public void SendToWhoCares(PitPlayer source, ChatFilterType channel, string text, ISbNetSendable contextA, ISbNetSendable contextB = null, ISbNetSendable contextC = null)
        {
            SendToWhoCares(source, ShowChatCommand.Get(channel, text, contextA, contextB, contextC));
        }

        public void SendToWhoCares(PitPlayer source, ShowChatCommand command)
        {
            foreach (var s in LoggedIn.Where(s => s.CaresAboutEvents(source)))
                s.Send(command);
        }

        public void PublishChange(ISbNetSendable obj)
        {
            obj.SendTo(LoggedIn.Where(s => s.IsKnown(obj)));
        }

        public void DeleteItem(PitItem item, string reason)
        {
            item.Location.Remove();
            foreach (var s in LoggedIn.Where(s => s.Forget(item)))
                s.Send(DeleteItemCommand.Get(item.Id));
        }

        public void OnNodeLayoutChanged(DungeonNode node)
        {
            foreach (var s in LoggedIn.Where(s => s.HasSeenNode(node)))
                s.Send(node.GetSetLayoutCommand());
        }

        public void OnNodePrivateChanged(DungeonNode node)
        {
            foreach (var s in LoggedIn.Where(s => s.HasSeenNode(node)))
                s.Send(node.GetSetPrivateCommand());
        }

        public IEnumerable<PitDungeon> GetDungeons()
        {
            return new[] { Dungeon, Keep }.Concat(_guilds.Select(g => g.GuildHallDungeon));
        }

        #endregion

        #region Fighters

        /// <summary>
        /// The fighter with that id when the sender owns it, or any fighter for a super user (the
        /// client's own rule for acting on fighters); else null.
        /// </summary>
        PitFighter MyFighter(IServerSession session, int fighterId)
        {
            var fighter = _accounts.SelectMany(a => a.Player.Fighters.Values).FirstOrDefault(f => f.Id == fighterId);
            return fighter != null && (fighter.Player == session.Player || session.Player.SuperUser) ? fighter : null;
        }

        /// <summary>
        /// A level 1 common Human of that type with the type's name, for the new player and for hires.
        /// </summary>
        PitFighter NewFighter(PitPlayer player, FighterType type)
        {
            var fighter = new PitFighter(isServer: true) { Id = ++_lastId, Type = type, Rarity = RarityType.R1 };
            fighter.Name = fighter.Type.GetName(RaceType.Human);
            fighter.Visuals.Race = RaceType.Human;
            fighter.Visuals.Sex = SexType.Male;
            fighter.Xp = 0;
            fighter.Player = player;
            // Health is the one stat a battle cannot do without (FighterInstance divides by it): PitConstants' base and per-level health.
            fighter.Stats.MaxHealth = PitConstants.BASE_MAX_HEALTH + PitConstants.MAX_HEALTH_PER_LVL * fighter.Level;
            return fighter;
        }

        #endregion

        #region Guilds

        // Every guild of the run; the invites sent and not yet answered.
        readonly List<PitGuild> _guilds = new List<PitGuild>();
        readonly HashSet<Tuple<PitPlayer, PitGuild>> _invites = new HashSet<Tuple<PitPlayer, PitGuild>>();

        PitGuild FindGuild(int guildId)
        {
            return _guilds.FirstOrDefault(g => g.Id == guildId);
        }

        /// <summary>
        /// Moves the player into the guild (or out, with null) at the rank, keeps both guilds'
        /// member counts and sends the change to whoever knows them.
        /// </summary>
        void SetGuild(PitPlayer player, PitGuild guild, GuildRankType rank)
        {
            var old = player.Guild;
            player.Guild = guild;
            player.GuildRank = rank;
            // The guild's hall checkpoint is on its members' maps (CheckpointListPanel lists guild halls first).
            if (old != null)
                player.Map.RemoveCheckpoints(old.GuildHallDungeon);
            if (guild != null)
            {
                player.Send(guild.GuildHallDungeon);
                player.Map.AddCheckpoint(guild.GuildHallDungeon.EnabledNodes.First(n => n.Checkpoint != CheckpointType.NULL));
            }
            PublishChange(player);
            foreach (var g in new[] { old, guild }.Where(g => g != null))
            {
                g.Stats.MemberCount = g.Members.Count;
                PublishChange(g);
            }
        }

        #endregion

        #region Crafting

        /// <summary>
        /// The item a recipe makes, of the project's item classes: its type, meta, rarity and name at the level.
        /// A material stack holds as many as a harvest of that rarity gives (ResourceActionsPanel's "+rarity").
        /// </summary>
        PitItem NewItem(ItemRecipe recipe, int level)
        {
            PitItem item;
            switch (recipe.ItemType)
            {
                case PitItemType.Weapon: item = new WeaponItem { Type = recipe.WeaponMeta, Enchant = recipe.EnchantMeta, Name = recipe.Name }; break;
                case PitItemType.Armor: item = new ArmorItem { Type = recipe.ArmorMeta, Enchant = recipe.EnchantMeta, Name = recipe.Name }; break;
                case PitItemType.Trinket: item = new TrinketItem { Type = recipe.TrinketMeta, Enchant = recipe.EnchantMeta, Name = recipe.Name }; break;
                default:
                    var count = recipe.ConsumableMeta == ConsumableType.Crafting ? (int)recipe.Rarity : 0;
                    item = new ConsumableItem { Type = recipe.ConsumableMeta, CraftingMeta = recipe.CraftingMeta, RaceMeta = recipe.RaceMeta,
                        PetMeta = recipe.PetMeta, CountMeta = count,
                        Name = recipe.ConsumableMeta.GetName(recipe.Rarity, recipe.PetMeta, recipe.RaceMeta, recipe.CraftingMeta, count) };
                    break;
            }
            item.Id = ++_lastId;
            item.Rarity = recipe.Rarity;
            item.Level = (byte)level;
            return item;
        }

        /// <summary>Takes the cost from the player when the player has it, and sends the player's money.</summary>
        bool Pay(PitPlayer player, int cost)
        {
            if (cost > player.Money.Value)
                return false;
            player.Money.Value -= cost;
            PublishChange(player.Money);
            return true;
        }

        #endregion

        #region Super-user

        /// <summary>Every player, for a super user's request; none for anyone else's.</summary>
        IEnumerable<PitPlayer> SuperScope(IServerSession session)
        {
            return session.Player != null && session.Player.SuperUser ? _accounts.Select(a => a.Player) : Enumerable.Empty<PitPlayer>();
        }

        PitPlayer SuperTarget(IServerSession session, int playerId)
        {
            return SuperScope(session).FirstOrDefault(p => p.Id == playerId);
        }

        PitGuild SuperGuild(IServerSession session, int guildId)
        {
            return SuperScope(session).Select(p => p.Guild).FirstOrDefault(g => g != null && g.Id == guildId);
        }

        PitFighter SuperFighter(IServerSession session, int fighterId)
        {
            return SuperScope(session).SelectMany(p => p.Fighters.Values).FirstOrDefault(f => f.Id == fighterId);
        }

        PitItem SuperItem(IServerSession session, int itemId)
        {
            return SuperScope(session).SelectMany(AllItems).FirstOrDefault(i => i.Id == itemId);
        }

        PitPlayer FindPlayer(string name)
        {
            return _accounts.Where(a => string.Equals(a.Name, name, StringComparison.OrdinalIgnoreCase)).Select(a => a.Player).FirstOrDefault();
        }

        /// <summary>
        /// A changed object goes to the sessions that know it, to the super user who changed it and to its new
        /// owner.
        /// </summary>
        void SendSuper(IServerSession session, ISbNetSendable obj, PitPlayer owner = null)
        {
            PublishChange(obj);
            obj.SendTo(session);
            if (owner != null)
                owner.Send(obj);
        }

        #endregion

        #region Items

        /// <summary>The player's items: in storage and worn by the player's fighters.</summary>
        static IEnumerable<PitItem> AllItems(PitPlayer player)
        {
            return player.Items.Values.Concat(player.Fighters.Values.SelectMany(f => f.Equipment.GetAll()));
        }

        static PitItem FindItem(PitPlayer player, int itemId)
        {
            return AllItems(player).FirstOrDefault(i => i.Id == itemId);
        }

        static PitFighter FindFighter(PitPlayer player, int fighterId)
        {
            return player.Fighters.Values.FirstOrDefault(f => f.Id == fighterId);
        }

        /// <summary>Repairs the item to full durability for its cost (PitItem.GetRepairDurabilityCost).</summary>
        static void Repair(IServerSession session, PitItem item)
        {
            int cost, points;
            item.GetRepairDurabilityCost(out cost, out points);
            session.Player.Money.Value -= cost;
            item.Durability = 100;
            session.Send(item, session.Player.Money);
        }

        #endregion

        #region Quests

        readonly List<PitQuest> _quests = new List<PitQuest>();

        /// <summary>
        /// A level 1 solo quest against the Outlaws with a dagger for reward and a story; the
        /// player's quest tracker holds its (empty) progress.
        /// </summary>
        void NewQuest(PitPlayer player)
        {
            var reward = NewGear(new WeaponItem { Type = WeaponType.Dagger });
            var quest = new PitQuest
            {
                Id = ++_lastId, Name = "The Conquest of Dire", QuestType = PitQuestType.Solo, Faction = DireFaction.TheOutlaws,
                Rarity = RarityType.R1, Level = 1, RequiredPoints = 10, ExpireTimeUtc = DateTime.UtcNow.AddDays(7), RewardItem = reward,
                Story = "Outlaws camp outside the Pit's gate. Drive them off and the dagger is yours.",
            };
            player.QuestTracker.Values = new[] { new QuestProgress { QuestId = quest.Id } };
            _quests.Add(quest);
        }

        IEnumerable<PitQuest> QuestsOf(PitPlayer player)
        {
            return _quests.Where(player.QuestTracker.Contains);
        }

        #endregion

        #region Conquest leaderboard

        /// <summary>
        /// The conquest prize and its payout time, as given with --conquest-prize (the first commit
        /// has no prize rule); with none given, no prize is sent.
        /// </summary>
        public int? ConquestPrizeSilvers;
        public DateTime ConquestPayoutUtc;

        #endregion

        #region Auctions

        PitItem AuctionItem(int itemId)
        {
            return _accounts.SelectMany(a => a.Player.Items.Values).FirstOrDefault(i => i.Id == itemId);
        }

        PitFighter AuctionFighter(int fighterId)
        {
            return _accounts.SelectMany(a => a.Player.Fighters.Values).FirstOrDefault(f => f.Id == fighterId);
        }

        /// <summary>Every item and fighter for sale whose auction's exclusive guild passes the test.</summary>
        IEnumerable<ISbNetSendable> ForSale(Func<PitGuild, bool> guild)
        {
            var players = _accounts.Select(a => a.Player).ToList();
            return players.SelectMany(p => p.Items.Values).Where(i => i.IsForSale && guild(i.Auction.ExclusiveGuild)).Cast<ISbNetSendable>()
                .Concat(players.SelectMany(p => p.Fighters.Values).Where(f => f.IsForSale && guild(f.Auction.ExclusiveGuild)));
        }

        /// <summary>
        /// The auction shows the changed state to whoever knows it and to the sender (a seller, bidder or buyer).
        /// </summary>
        void SendAuction(IServerSession session, ISbNetSendable auction)
        {
            PublishChange(auction);
            session.Send(auction);
        }

        void SetAuction<T>(IServerSession session, AuctionComponent<T> auction, int minBid, int buyout, double days, bool myGuildOnly) where T : PitObject
        {
            auction.CurrentBid = minBid;
            auction.Buyout = buyout;
            auction.EndTimeUtc = DateTime.UtcNow.AddDays(days);
            auction.ExclusiveGuild = myGuildOnly ? session.Player.Guild : null;
            SendAuction(session, auction);
        }

        void ClearAuction<T>(IServerSession session, AuctionComponent<T> auction) where T : PitObject
        {
            GiveBidBack(session, auction);
            auction.Clear();
            SendAuction(session, auction);
        }

        /// <summary>
        /// A new bidder's bid stands at the auction's minimum next bid; the top bidder only raises the max bid. The top
        /// bidder's CurrentBid is committed (CanBuyout charges them only the rest): taken when they lead, given back
        /// when they are outbid or the sale is cancelled.
        /// </summary>
        void Bid<T>(IServerSession session, AuctionComponent<T> auction, int maxBid) where T : PitObject
        {
            if (auction.Bidder != session.Player)
            {
                var bid = auction.MinNextBid;
                if (!Pay(session.Player, bid))
                    return;
                GiveBidBack(session, auction);
                auction.CurrentBid = bid;
            }
            auction.MaxBid = maxBid;
            auction.Bidder = session.Player;
            SendAuction(session, auction);
        }

        /// <summary>The top bidder's committed bid goes back to them, unless they are the sender (a buyer's goes to the seller).</summary>
        void GiveBidBack<T>(IServerSession session, AuctionComponent<T> auction) where T : PitObject
        {
            if (auction.Bidder == null || auction.Bidder == session.Player)
                return;
            auction.Bidder.Money.Value += auction.CurrentBid;
            PublishChange(auction.Bidder.Money);
        }

        /// <summary>
        /// The buyer having paid the cost CanBuyout counts, the seller gets the buyout (with the buyer's committed bid),
        /// and the auction ends.
        /// </summary>
        void Sell<T>(IServerSession session, AuctionComponent<T> auction, PitPlayer seller, int cost) where T : PitObject
        {
            seller.Money.Value += cost + (auction.Bidder == session.Player ? auction.CurrentBid : 0);
            PublishChange(seller.Money);
            ClearAuction(session, auction);
        }

        #endregion

        #region Conquest and guild halls

        /// <summary>
        /// The level 10 keep, made like the Old Mine: a respawn checkpoint, a map exit west of it to the Old Mine's
        /// gate, and two rooms east (a guild hall may stand two rooms from a checkpoint: IsNearProtectedTile).
        /// </summary>
        public readonly PitDungeon Keep;

        PitDungeon NewKeep()
        {
            var dungeon = new PitDungeon(isServer: true)
            {
                Id = ++_lastId, Name = "Iron Keep", Level = 10, Region = "Highlands", MapX = 14, MapY = 10,
                WorldMapVisualMap = MapType.Castle, WorldMapVisualWeather = MapWeather.Normal,
            };
            var gate = dungeon.GetCenterNode();
            var stairs = gate.Connect(Direction.W);
            var hall = gate.Connect(Direction.E);
            var yard = hall.Connect(Direction.E);
            NameRooms(MapType.Castle, (gate, "Gate"), (stairs, "Stairs"), (hall, "Hall"), (yard, "Yard"));
            gate.Checkpoint = CheckpointType.Respawn;
            stairs.PortalDestination = Dungeon.GetCenterNode();
            return dungeon;
        }

        /// <summary>
        /// Seed data: a new guild's hall, the plainest rooms that GetCenterNode and CanDeployGuildHallServer's portal
        /// checks need: the reliquary at the centre (the members' checkpoint), the entrance foyer north of it (where
        /// the entrance leads) and the exit foyer north of that (the exit to the room beside the entrance).
        /// </summary>
        void NewGuildHall(PitGuild guild)
        {
            var hall = new PitDungeon(isServer: true) { Id = ++_lastId, Name = "Hall of " + guild.Name, Region = string.Empty };
            var reliquary = hall.GetCenterNode().SetAsGuildHall(MapType.GuildHallReliquary);
            var foyer = reliquary.Connect(Direction.N).SetAsGuildHall(MapType.GuildHallEntrance);
            foyer.Connect(Direction.N).SetAsGuildHall(MapType.GuildHallEntrance);
            reliquary.Checkpoint = CheckpointType.Respawn;
            guild.GuildHallDungeon = hall;
            AddRooms(guild.Stats, MapType.GuildHallReliquary, 1);
            AddRooms(guild.Stats, MapType.GuildHallEntrance, 2);
        }

        /// <summary>Adds to the guild's count of a room type, through GuildStats' own property for it (GuildHallCount + the type's name).</summary>
        static void AddRooms(GuildStats stats, MapType map, int count)
        {
            var property = typeof(GuildStats).GetProperty(map.ToString().Replace("GuildHall", "GuildHallCount"));
            property.SetValue(stats, (int)property.GetValue(stats) + count);
        }

        /// <summary>
        /// ThePit.Logic has the server set a squad's skull readiness; it counts as PitBattleFighters counts a team's: any
        /// of its fighters skull ready (PitFighter.IsSkullReady).
        /// </summary>
        static bool IsSkullReady(PitSquad squad)
        {
            return squad.Fighters.Any(f => f.IsSkullReady);
        }

        void UpdateSkullReady(PitPlayer player)
        {
            foreach (var squad in player.Squads.Values)
            {
                squad.IsSkullReady = IsSkullReady(squad);
                PublishChange(squad);
            }
        }

        /// <summary>
        /// The guild's conquest goes to everyone (the leaderboard lists every guild holding tiles).
        /// </summary>
        void SendConquest(PitGuild guild)
        {
            // The stand-in's answer for a capture: a guild's tile count is the number of nodes it holds.
            guild.Conquest.TileCount = guild.Conquest.Nodes.Count;
            Send(guild.Conquest);
        }

        #endregion

        #region Battles

        // The stand-in keeps no shot clock; the HUD offers a turn while it reads 1 or more (and shows it from 90).
        const int ShotClockSeconds = 120;
        // ThePit.Logic has no battle map generator: the stand-in's maps are open squares of the size DireBattleManager's notes use.
        const int BattleMapSize = 10;

        readonly List<PitBattle> _battles = new List<PitBattle>();
        readonly Random _random = new Random();

        /// <summary>Level 1 common gear of the fighter's class: a battle's FighterInstance needs a main hand and armor.</summary>
        void Equip(PitFighter fighter)
        {
            bool archer = fighter.Type == FighterType.Archer;
            fighter.Equipment.MainHand = NewGear(new WeaponItem { Type = archer ? WeaponType.Shortbow : WeaponType.Longsword });
            if (!archer)
                fighter.Equipment.Offhand = NewGear(new WeaponItem { Type = WeaponType.KiteShield });
            fighter.Equipment.Armor = NewGear(new ArmorItem { Type = archer ? ArmorType.Leather : ArmorType.Mail });
        }

        T NewGear<T>(T item) where T : EquipmentItem
        {
            item.Id = ++_lastId;
            item.Rarity = RarityType.R1;
            item.Level = 1;
            item.Name = item is WeaponItem weapon ? weapon.Type.GetName(weapon.Enchant) : (item as ArmorItem).Type.GetName();
            return item;
        }

        /// <summary>The node's spawn point and the idle AI squad of its faction's minions it spawned there.</summary>
        void Spawn(DungeonNode node, PitSpawnPoint spawn)
        {
            spawn.Validate(node.Name);
            node.Server.Spawn = spawn;
            var ai = new PitPlayer(isServer: true) { Id = ++_lastId, Name = spawn.Faction.GetName(), Faction = spawn.Faction };
            var squad = new PitSquad(isServer: true) { Id = ++_lastId, Name = ai.Name, Player = ai, AiType = spawn.AiType, LeaderRace = spawn.MinionRaceOverride };
            squad.MyDungeon = node.Dungeon;
            squad.Node = node;
            squad.Server.MySpawnNode = node;
            foreach (var type in new[] { FighterType.Warrior, FighterType.Archer })
            {
                var fighter = NewFighter(ai, type);
                fighter.AiType = spawn.AiType;
                fighter.Visuals.Race = spawn.MinionRaceOverride;
                fighter.Name = type.GetName(spawn.MinionRaceOverride);
                Equip(fighter);
                fighter.Squad = squad;
            }
            squad.State.GoIdle(false);
        }

        /// <summary>
        /// The squad's pending attack starts a battle on an open map of its room's kind: each squad is a team, in a
        /// row facing the other two tiles away, the attacker's first fighter acting first. Each player in it is asked
        /// to join (or joins at once with AutoJoinBattles).
        /// </summary>
        void StartBattle(PitSquad attacker)
        {
            var enemy = attacker.Server.PendingAttackTarget;
            attacker.Server.SetPendingAttackTarget(null);
            var node = attacker.Node;
            var blocking = Enumerable.Range(0, BattleMapSize).Select(i => new bool[BattleMapSize]).ToArray();
            var battle = new PitBattle(++_lastId, attacker.Name + " vs " + enemy.Name, new BattleMap(node.Map, node.Weather, blocking), node.Dungeon, false, true);
            var fighters = new List<FighterInstance>();
            foreach (var squad in new[] { attacker, enemy })
            {
                int team = squad == attacker ? 0 : 1, x = (BattleMapSize - squad.FighterCount) / 2;
                foreach (var f in squad.Fighters)
                {
                    var instance = new FighterInstance(f, f.Guild, battle, team, f.MainHand, f.Offhand, f.Armor, f.Trinket,
                        (int)f.GetStatTotal(StatType.MaxHealth), f.GetStatTotal(StatType.Defense), f.GetStatTotal(StatType.Magic), f.GetStatTotal(StatType.Luck),
                        f.GetStatTotal(StatType.Attack), f.GetStatTotal(StatType.Aim), f.GetStatTotal(StatType.Deflect), f.GetStatTotal(StatType.Evasion),
                        f.GetResistTotal(DamageType.Fire), f.GetResistTotal(DamageType.Frost), f.GetResistTotal(DamageType.Lightning),
                        f.GetResistTotal(DamageType.Poison), f.GetResistTotal(DamageType.Disease), f.GetResistTotal(DamageType.Holy), f.IsSkullReady);
                    var loc = battle.Map.GetNode(x++, battle.Map.Center.Y + (team == 0 ? -1 : 1));
                    instance.SetMyLoc(loc);
                    loc.SetFighter(instance);
                    instance.Facing = team == 0 ? Direction.N : Direction.S;
                    f.Instance = instance;
                    fighters.Add(instance);
                }
                squad.BattleStatus.BattleId = battle.Id;
                PublishChange(squad.BattleStatus);
                squad.State.SetAction(squad.IsGuarding ? SquadAction.FightingAndGuarding : SquadAction.FightingNotGuarding);
                squad.State.Publish();
            }
            battle.SetCurrentFighters(fighters, fighters[0].Id, ShotClockSeconds, fighters[0].Controller);
            _battles.Add(battle);
            foreach (var player in fighters.Select(f => f.MyOwner).Distinct().Where(p => !p.IsAI))
            {
                player.BattleStatus.BattleId = battle.Id;
                PublishChange(player.BattleStatus);
                if (!player.IsConnected)
                    continue;
                if (player.Settings.AutoJoinBattles)
                    Join(player.MySession, battle);
                else
                    player.MySession.Send(ShowBattleJoinPromptCommand.Get(node, battle.Id, battle.Name));
            }
        }

        /// <summary>Sends the battle, its fighters (with their squads, players and gear) and the entry.</summary>
        void Join(IServerSession session, PitBattle battle)
        {
            session.Battle = battle;
            session.Send(battle.Fighters.Values.Select(f => f.MyFighter).ToArray());
            var set = new SetBattleCommand();
            set.Set(battle);
            session.Send(set);
            var fighters = new SetBattleFightersCommand();
            fighters.Set(battle);
            session.Send(fighters);
            session.Send(BattleEnterCommand.Get());
        }

        void SendToBattle(PitBattle battle, ISbNetCommand command)
        {
            foreach (var s in LoggedIn.Where(s => s.Battle == battle))
                s.Send(command);
        }

        static void MoveTo(FighterInstance fighter, BattleNode node)
        {
            fighter.MyLoc.SetFighter(null);
            node.SetFighter(fighter);
            fighter.SetMyLoc(node);
        }

        /// <summary>
        /// Applies one action of the active fighter with ThePit.Logic's rules and sends the command that shows it; false when
        /// ThePit.Logic has no code for its effect (haste, alternate attacks).
        /// </summary>
        bool Act(PitBattle battle, FighterInstance f, FighterAction action)
        {
            bool free = f.FreeTurnMoveAction;
            if (action.IsBattleAction())
            {
                // Moves, dashes, evades, blinks, shadow steps and taunts: only those GetBattleActions offers, at its cost.
                var offered = f.GetBattleActions().FirstOrDefault(a => a.Action == action);
                if (offered == null)
                    return false;
                f.AddActionTime(offered.Cost);
                if (action.IsBlink() || action.IsShadowStep() || action.IsTaunt())
                    f.SpecialActionsRemaining--;
                if (action.IsTaunt())
                {
                    offered.TargetFighter.Facing = action.GetDirection(f.Facing);
                    SendToBattle(battle, BattleFighterTauntedCommand.Get(f, offered.TargetFighter, offered.Cost, 0));
                    return true;
                }
                var pushed = offered.Node.Fighter;
                if (pushed != null)
                {
                    var beyond = offered.Node.GetNeighbor(action.GetDirection(f.Facing));
                    MoveTo(pushed, beyond);
                    SendToBattle(battle, BattleFighterPushedCommand.Get(f, pushed, beyond));
                }
                MoveTo(f, offered.Node);
                SendToBattle(battle, action.IsDash() ? (ISbNetCommand)BattleFighterDashedCommand.Get(f, offered.Node, offered.Cost, action)
                    : BattleFighterMovedCommand.Get(f, action, f.Facing, offered.Node));
                return true;
            }
            switch (action)
            {
                case FighterAction.TurnLeft:
                case FighterAction.TurnRight:
                    // Free while the turn's free action (FreeTurnMoveAction) is left, else PitBattle's cost without it.
                    f.Facing = action == FighterAction.TurnLeft ? f.Facing.QuadLeft() : f.Facing.QuadRight();
                    f.AddActionTime(free ? 0 : PitBattle.TIME_COST_NO_FREE_ACTION);
                    SendToBattle(battle, BattleFighterTurnedCommand.Get(f, action, f.Facing));
                    return true;
                case FighterAction.Wait1:
                case FighterAction.Wait3:
                    // As the HUD's wait button says: one turn with the free action left, two without.
                    f.AddActionTime(action == FighterAction.Wait3 ? 3 : free ? 1 : PitBattle.TIME_COST_NO_FREE_ACTION);
                    SendToBattle(battle, BattleFighterWaitCommand.Get(f));
                    return true;
                case FighterAction.Guard5:
                case FighterAction.Guard10:
                    f.SetIsGuarding(true);
                    f.AddActionTime(action.GetGuardDuration());
                    SendToBattle(battle, BattleFighterGuardCommand.Get(f));
                    return true;
                case FighterAction.Rest5:
                case FighterAction.Rest10:
                    int health = f.Health;
                    f.SetHealth(health + f.MaxHealth * f.GetRestHealingPercent(action) / 100);
                    f.AddActionTime(action.GetRestDuration());
                    f.MyBattleReport.HealingTaken += f.Health - health;
                    SendToBattle(battle, BattleFighterRestCommand.Get(f, f.Health - health));
                    return true;
                case FighterAction.UseMainHand:
                case FighterAction.UseOffhand:
                    return Attack(battle, f, action == FighterAction.UseMainHand ? f.MainHand : f.Offhand);
            }
            return false;
        }

        /// <summary>
        /// An attack on GetAttackTarget's target, after a combat dash when none is in reach. The roll is the one the
        /// HUD's to-hit shows ((bonus + 109) * 5 / 6 %): -10 to 109, a hit from a final roll of 1 (FighterCombatEventArgs).
        /// A hit does the damage the HUD shows for the weapon (MaxDamage), a heal its MaxHealing; time is the attack speed.
        /// </summary>
        bool Attack(PitBattle battle, FighterInstance f, WeaponItem weapon)
        {
            if (weapon == null)
                return false;
            bool volley, pointBlank;
            var target = BattleHelper.GetAttackTarget(f, weapon, f.Facing, out volley, out pointBlank);
            int steps = 0;
            var dash = target == null && f.CanCombatDash(weapon) ? f.GetCombatDashTarget(weapon.IsTwoTileRange, out steps) : null;
            if (dash != null && BattleHelper.GetAttackTarget(f, dash, weapon, f.Facing, out volley, out pointBlank) != null)
            {
                MoveTo(f, dash);
                SendToBattle(battle, BattleFighterDashedCommand.Get(f, dash, 0, BattleHelper.GetDashAction(steps)));
                target = BattleHelper.GetAttackTarget(f, weapon, f.Facing, out volley, out pointBlank);
            }
            int time = f.GetAttackSpeed(weapon), roll = _random.Next(-10, 110);
            if (target == null)
            {
                f.AddActionTime(time - weapon.AttackMissTimeReduction);
                SendToBattle(battle, BattleAttackMissedCommand.Get(f, weapon));
                return true;
            }
            float hit, luck, flank, defense, evasion, resist, final;
            f.MyBattleReport.AddRoll(roll);
            if (target.TeamId == f.TeamId && weapon.CanHeal)
            {
                BattleHelper.GetHealAttackMods(f, target, weapon, false, roll, out luck, out hit, out final);
                int health = target.Health;
                target.SetHealth(health + weapon.MaxHealing);
                f.AddActionTime(time);
                f.MyBattleReport.HealingDone += target.Health - health;
                target.MyBattleReport.HealingTaken += target.Health - health;
                SendToBattle(battle, BattleAttackHealedTargetCommand.Get(f, target, weapon, target.Health - health, roll, luck, hit, time));
                return true;
            }
            if (weapon.CanHaste)
                return false;
            BattleHelper.GetAttackMods(f, target, weapon, false, volley, pointBlank, roll, out hit, out luck, out flank, out defense, out evasion, out resist, out final);
            if (final < 1)
            {
                f.AddActionTime(time - weapon.AttackMissTimeReduction);
                SendToBattle(battle, BattleAttackMissedTargetCommand.Get(f, target, weapon, false, roll, luck, flank, defense, evasion, resist, hit, time));
                return true;
            }
            f.AddActionTime(time);
            target.SetHealth(target.Health - weapon.MaxDamage);
            f.MyBattleReport.DamageDone += weapon.MaxDamage;
            target.MyBattleReport.DamageTaken += weapon.MaxDamage;
            if (target.IsDead && !target.MyBattleReport.WasKilled)
            {
                target.MyBattleReport.WasKilled = true;
                f.MyBattleReport.TotalKills++;
            }
            SendToBattle(battle, BattleAttackDamagedTargetCommand.Get(f, target, weapon, false, weapon.MaxDamage, roll, luck, flank, hit, defense, evasion, resist, time, 0, target.Health));
            return true;
        }

        /// <summary>
        /// The battle ends when one team is left standing; else the fighter with the least action time takes the turn
        /// (the one that just acted first), every clock counted down by as much, as SetBattleActiveFighterCommand does.
        /// </summary>
        void NextTurn(PitBattle battle, FighterInstance previous)
        {
            if (battle.Fighters.Values.Where(f => f.IsCombatActive).Select(f => f.TeamId).Distinct().Count() <= 1)
            {
                foreach (var s in LoggedIn.Where(s => s.Battle == battle).ToArray())
                {
                    s.Battle = null;
                    s.Send(BattleExitCommand.Get());
                }
                EndBattle(battle);
                return;
            }
            var next = battle.Fighters.Values.Where(f => f.IsCombatActive).OrderBy(f => f.ActionTime).ThenBy(f => f == previous ? 0 : 1).First();
            int ticks = next.ActionTime;
            foreach (var f in battle.Fighters.Values.Where(f => f.ActionTime > 0))
                f.SetActionTime(Math.Max(0, f.ActionTime - ticks));
            battle.SetActiveFighter(next, ShotClockSeconds, next != previous, next.Controller);
            var command = new SetBattleActiveFighterCommand();
            command.Set(next);
            SendToBattle(battle, command);
        }

        /// <summary>
        /// Called from the game loop: ThePit.Logic holds no battle AI, so an AI-controlled active fighter (the AI squad's, or a
        /// player's under AI control) takes a wait, the plainest action a fighter has, applied as a player's
        /// BattleActionRequest is, and the turn goes on. Only while a player still controls a fighter standing in the
        /// battle: with waits alone no one would end it.
        /// </summary>
        void PlayAiTurns()
        {
            foreach (var battle in _battles.ToArray())
            {
                var f = battle.ActiveFighter;
                if (f != null && f.IsAiControlled && battle.Fighters.Values.Any(o => o.IsCombatActive && !o.IsAiControlled))
                    PlayAiTurn(battle, f);
            }
        }

        /// <summary>The AI-controlled fighter's turn: a wait, and the turn goes on.</summary>
        void PlayAiTurn(PitBattle battle, FighterInstance f)
        {
            if (Act(battle, f, FighterAction.Wait1))
                NextTurn(battle, f);
        }

        /// <summary>
        /// The squads go back to their rooms' idle state, and each player in the battle gets its BattleReport: every
        /// player's fighters' reports (FighterInstance.MyBattleReport), the winners being the team left standing.
        /// </summary>
        void EndBattle(PitBattle battle)
        {
            _battles.Remove(battle);
            var standing = battle.Fighters.Values.Where(f => f.IsCombatActive).Select(f => f.TeamId).Distinct().ToArray();
            var node = battle.Fighters.Squads.First().Node;
            var report = new BattleReport { BattleName = battle.Name, DungeonId = battle.Dungeon.Id, NodeX = node.X, NodeY = node.Y, PvP = battle.IsPvP };
            foreach (var fighters in battle.Fighters.Values.GroupBy(f => f.MyOwner))
            {
                var player = new BattleReportPlayer { PlayerId = fighters.Key.Id, Winner = standing.Length == 1 && fighters.First().TeamId == standing[0] };
                foreach (var f in fighters)
                {
                    player.Fighters[f.Id] = f.MyBattleReport;
                    f.MyFighter.Instance = null;
                }
                report.PlayerReports[player.PlayerId] = player;
            }
            foreach (var squad in battle.Fighters.Squads)
            {
                squad.BattleStatus.BattleId = int.MinValue;
                PublishChange(squad.BattleStatus);
                squad.State.GoIdle();
            }
            var command = new ShowBattleReportCommand { Report = report };
            foreach (var player in battle.Fighters.Values.Select(f => f.MyOwner).Distinct().Where(p => !p.IsAI))
            {
                player.BattleStatus.BattleId = int.MinValue;
                PublishChange(player.BattleStatus);
                if (player.IsConnected)
                    player.MySession.Send(command);
            }
        }

        #endregion
    }
}
