// Stand-in for the game's server, not the real one: accounts in memory, login with the player's data, mail and chat.
using System;
using System.Collections.Generic;
using System.Linq;
using NUtility.Shared;
using NUtility.Shared.Logging;
using NUtility.Shared.Network;
using ThePit.Logic;
using ThePit.Logic.Battles;
using ThePit.Logic.Crafting;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Fighters;
using ThePit.Logic.Items;
using ThePit.Logic.Network;
using ThePit.Logic.Network.Commands;
using ThePit.Logic.Network.Requests;
using ThePit.Logic.Players;

namespace ThePit.Stubs
{
    /// <summary>
    /// The one IPitServer. Every overload of IPitServer is here in the interface's order; the
    /// empty ones are filled by later issues. It keeps no data past the run and adds no game
    /// rules of its own.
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
        /// A new player with the starting caps, one fighter and one weapon of the project's own
        /// classes, so the fighter and item screens have something to act on.
        /// </summary>
        PitPlayer NewPlayer(string name)
        {
            var player = new PitPlayer(isServer: true) { Id = ++_lastId, Name = name, SuperUser = _superUsers.Contains(name) };
            player.Caps.Items = PlayerCaps.ITEM_STARTING_MAX;
            player.Caps.Fighters = PlayerCaps.FIGHTER_STARTING_MAX;
            player.Caps.Squads = PlayerCaps.SQUAD_STARTING_MAX;

            var fighter = new PitFighter(isServer: true) { Id = ++_lastId, Type = FighterType.Warrior, Rarity = RarityType.R1 };
            fighter.Name = fighter.Type.GetName(RaceType.Human);
            fighter.Visuals.Race = RaceType.Human;
            fighter.Visuals.Sex = SexType.Male;
            fighter.Xp = 0;
            fighter.Player = player;

            var weapon = new WeaponItem { Id = ++_lastId, Type = WeaponType.Shortsword, Rarity = RarityType.R1, Level = 1 };
            weapon.Name = weapon.Type.GetName(weapon.Enchant);
            weapon.Location.Set(player);

            // Squads take three fighters and the build panel lists the player's hero first: a hero and an archer join
            // the warrior, and the dungeon's checkpoint is on the player's map.
            foreach (var type in new[] { FighterType.Hero, FighterType.Archer })
            {
                var more = new PitFighter(isServer: true) { Id = ++_lastId, Type = type, Rarity = RarityType.R1, Name = type.GetName(RaceType.Human) };
                more.Visuals.Race = RaceType.Human;
                more.Visuals.Sex = SexType.Male;
                more.Player = player;
            }
            player.Map.AddCheckpoint(Dungeon.EnabledNodes.First(n => n.Checkpoint != CheckpointType.NULL));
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
            session.Send(Dungeon);
            session.Send(player);
            session.Send(player.Titles, player.Keychain);
            session.Send(player.Items.Values.Cast<ISbNetSendable>()
                .Concat(player.Fighters.Values).Concat(player.Squads.Values));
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
        public void Execute(IServerSession session, SetSettingsRequest request) { }
        public void Execute(IServerSession session, SearchRequestPlayers request) { }

        public void Execute(IServerSession session, PlayerTogglePvPRequest request)
        {
            var player = session.Player;
            string text;
            if (!player.CanTogglePvP(out text))
            {
                session.Popup("Toggle PvP Failed", text, false);
                return;
            }
            player.PvP = !player.PvP;
            PublishChange(player);
        }

        public void Execute(IServerSession session, ToggleBattleAiRequest request) { }
        public void Execute(IServerSession session, PlayerFriendRequest request) { }
        public void Execute(IServerSession session, PlayerIgnoreRequest request) { }
        public void Execute(IServerSession session, InspectPlayerRequest request) { }
        public void Execute(IServerSession session, AuctionSetItemRequest request) { }
        public void Execute(IServerSession session, AuctionSetFighterRequest request) { }
        public void Execute(IServerSession session, AuctionCancelItemRequest request) { }
        public void Execute(IServerSession session, AuctionCancelFighterRequest request) { }
        public void Execute(IServerSession session, ItemBidRequest request) { }
        public void Execute(IServerSession session, FighterBidRequest request) { }
        public void Execute(IServerSession session, ItemBuyoutRequest request) { }
        public void Execute(IServerSession session, FighterBuyoutRequest request) { }
        public void Execute(IServerSession session, ItemRepairRequest request) { }
        public void Execute(IServerSession session, CraftItemRequest request) { }
        public void Execute(IServerSession session, ItemUnequipRequest request) { }
        public void Execute(IServerSession session, ItemEquipSwapRequest request) { }
        public void Execute(IServerSession session, ItemScrapRequest request) { }
        public void Execute(IServerSession session, ItemUnbindRequest request) { }
        public void Execute(IServerSession session, ItemConsumeRequest request) { }
        public void Execute(IServerSession session, DeleteGateKeyRequest request) { }
        public void Execute(IServerSession session, ItemEnhanceRequest request) { }
        public void Execute(IServerSession session, FightersRepairRequest request) { }
        public void Execute(IServerSession session, FighterReRollStatsRequest request) { }
        public void Execute(IServerSession session, FighterDismissRequest request) { }
        public void Execute(IServerSession session, FighterHireRequest request) { }
        public void Execute(IServerSession session, FighterSetVisualsRequest request) { }
        public void Execute(IServerSession session, FighterSetPortraitRequest request) { }
        public void Execute(IServerSession session, FighterSetNameRequest request) { }
        public void Execute(IServerSession session, FighterToggleHelmRequest request) { }
        public void Execute(IServerSession session, FighterToggleSexRequest request) { }
        public void Execute(IServerSession session, FighterToggleAiRequest request) { }
        public void Execute(IServerSession session, FighterToggleVanityRequest request) { }
        public void Execute(IServerSession session, FighterRandomNameRequest request) { }
        public void Execute(IServerSession session, FighterAscendRequest request) { }
        public void Execute(IServerSession session, FighterEnhanceRequest request) { }
        public void Execute(IServerSession session, SetTitleRequest request) { }

        public void Execute(IServerSession session, ChatRequest request)
        {
            var text = request.Text.PrepareChatInput();
            if (string.IsNullOrEmpty(text))
                return;
            var command = ShowChatCommand.Get(request.Channel, text);
            command.SetSourcePlayer(session.Player);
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
            var node = GetDungeons().Where(d => d.Id == request.CheckpointDungeonId).Select(d => d.GetNode(request.CheckpointX, request.CheckpointY)).FirstOrDefault();
            var fighters = new[] { request.FighterIdA, request.FighterIdB, request.FighterIdC }
                .Select(id => player.Fighters.Values.FirstOrDefault(f => f.Id == id)).ToArray();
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
            Squads.Add(squad);
            // Each fighter sends its squad first, and the squad its player and dungeon.
            session.Send(fighters);
        }

        public void Execute(IServerSession session, SquadAttackRequest request)
        {
            var squad = MySquad(session, request.SquadId);
            var enemy = Squads.FirstOrDefault(s => s.Id == request.EnemySquadId);
            string text;
            // The pending attack is where a battle starts (the battles job).
            if (session.Player.CanSquadAttack(squad, enemy, out text))
                squad.Server.SetPendingAttackTarget(enemy);
            else
                session.Popup("Attack Failed", text, false);
        }

        public void Execute(IServerSession session, SquadDestroyResourceRequest request) { }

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
            Squads.Remove(squad);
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

        public void Execute(IServerSession session, SquadSearchRequest request) { }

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
        public void Execute(IServerSession session, SquadHarvestRequest request) { }
        public void Execute(IServerSession session, SquadCaptureTerritoryRequest request) { }

        public void Execute(IServerSession session, SquadSetCombatPriorityRequest request)
        {
            var squad = MySquad(session, request.SquadId);
            if (squad == null)
                return;
            squad.CombatPriority = request.CombatPriority;
            PublishChange(squad);
        }

        public void Execute(IServerSession session, InspectQuestRequest request) { }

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

        public void Execute(IServerSession session, BattleJoinRequest request) { }
        public void Execute(IServerSession session, BattleExitRequest request) { }
        public void Execute(IServerSession session, BattleActionRequest request) { }
        public void Execute(IServerSession session, InspectGuildMembersRequest request) { }
        public void Execute(IServerSession session, GuildCreateRequest request) { }
        public void Execute(IServerSession session, GuildSetMotdRequest request) { }
        public void Execute(IServerSession session, GuildChangeBannerRequest request) { }
        public void Execute(IServerSession session, GuildInviteRequest request) { }
        public void Execute(IServerSession session, GuildInviteAcceptRequest request) { }
        public void Execute(IServerSession session, GuildInviteRejectRequest request) { }
        public void Execute(IServerSession session, GuildLeaveRequest request) { }
        public void Execute(IServerSession session, GuildLockdownRequest request) { }
        public void Execute(IServerSession session, GuildKickRequest request) { }
        public void Execute(IServerSession session, GuildPromoteRequest request) { }
        public void Execute(IServerSession session, GuildDemoteRequest request) { }
        public void Execute(IServerSession session, GuildHallDeployRequest request) { }
        public void Execute(IServerSession session, GuildHallRecallRequest request) { }
        public void Execute(IServerSession session, GuildHallEditRequest request) { }
        public void Execute(IServerSession session, GuildToggleSeeInvitesRequest request) { }
        public void Execute(IServerSession session, GuildDepositRequest request) { }
        public void Execute(IServerSession session, CapIncreaseFightersRequest request) { }
        public void Execute(IServerSession session, CapIncreaseItemsRequest request) { }

        public void Execute(IServerSession session, CapIncreaseSquadsRequest request)
        {
            var player = session.Player;
            var caps = player.Caps;
            var cost = caps.IncreaseSquadsCost;
            if (!caps.CanIncreaseSquads || player.Money.Value < cost)
                return;
            player.Money.Value -= cost;
            caps.Squads = caps.NextSquadsCap;
            session.Send(player.Money, caps);
        }

        public void Execute(IServerSession session, AuctionsEndingSoonRequest request) { }
        public void Execute(IServerSession session, AuctionsGuildExclusiveRequest request) { }
        public void Execute(IServerSession session, SearchRequestFighters request) { }
        public void Execute(IServerSession session, SearchRequestItems request) { }

        // Super requests: each must check the sender's rights (session.StaffMember / Player.SuperUser).
        public void Execute(IServerSession session, SuperSilenceRequest request) { }
        public void Execute(IServerSession session, SuperBanRequest request) { }
        public void Execute(IServerSession session, SuperEchoRequest request) { }
        public void Execute(IServerSession session, SuperJoinGuildRequest request) { }
        public void Execute(IServerSession session, SuperSetCapsRequest request) { }
        public void Execute(IServerSession session, SuperAddMoneyRequest request) { }
        public void Execute(IServerSession session, SuperRemoveMoneyRequest request) { }
        public void Execute(IServerSession session, SuperAddTitleRequest request) { }
        public void Execute(IServerSession session, SuperRemoveTitleRequest request) { }
        public void Execute(IServerSession session, SuperGuildSetNameRequest request) { }
        public void Execute(IServerSession session, SuperGuildClearMotdRequest request) { }
        public void Execute(IServerSession session, SuperItemSetNameRequest request) { }
        public void Execute(IServerSession session, SuperFighterCloneRequest request) { }
        public void Execute(IServerSession session, SuperItemCloneRequest request) { }
        public void Execute(IServerSession session, SuperFighterEnhanceRequest request) { }
        public void Execute(IServerSession session, SuperItemEnhanceRequest request) { }
        public void Execute(IServerSession session, SuperFighterMoveRequest request) { }
        public void Execute(IServerSession session, SuperItemMoveRequest request) { }
        public void Execute(IServerSession session, SuperFighterModStatRequest request) { }
        public void Execute(IServerSession session, SuperFighterModRarityRequest request) { }
        public void Execute(IServerSession session, SuperFighterModTypeRequest request) { }
        public void Execute(IServerSession session, SuperFighterModRaceRequest request) { }
        public void Execute(IServerSession session, SuperFighterModLevelRequest request) { }
        public void Execute(IServerSession session, SuperItemModStatRequest request) { }
        public void Execute(IServerSession session, SuperItemModRarityRequest request) { }
        public void Execute(IServerSession session, SuperItemModLevelRequest request) { }
        public void Execute(IServerSession session, SuperItemModEnchantRequest request) { }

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
            if (to == null)
                return;
            from.Money.Value -= request.Silvers;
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

        public void Execute(IServerSession session, PinItemRequest request) { }
        public void Execute(IServerSession session, PinFighterRequest request) { }
        public void Execute(IServerSession session, UnPinItemRequest request) { }
        public void Execute(IServerSession session, UnPinFighterRequest request) { }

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

        /// <summary>The stand-in's one dungeon and every squad deployed in it.</summary>
        public readonly PitDungeon Dungeon;
        public readonly List<PitSquad> Squads = new List<PitSquad>();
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
            foreach (var (node, name) in new[] { (gate, "Gate"), (hall, "Hall"), (mine, "Mine"), (shrine, "Shrine") })
            {
                node.Name = name;
                node.Map = MapType.Cave;
                node.Weather = MapWeather.Normal;
            }
            gate.Checkpoint = CheckpointType.QuickTravel;
            mine.Resource = DungeonResource.Get(RarityType.R1, CraftingMaterial.Wood);
            mine.Resource.PercentFull = 100;
            shrine.Relic = DungeonRelic.Get(RarityType.R1, StatType.Attack);
            return dungeon;
        }

        static PitSquad MySquad(IServerSession session, int squadId)
        {
            return session.Player.Squads.Values.FirstOrDefault(s => s.Id == squadId);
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
        /// Called from the game loop: an idle squad with a move or follow target starts a step toward it, which takes
        /// the squad's move time; a finished step puts the squad, and the relic or resource it moves, in the next room.
        /// </summary>
        public void Update()
        {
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
            foreach (var s in LoggedIn)
                obj.SendTo(s);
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
            foreach (var s in LoggedIn.Where(s => s.IsKnown(obj)))
                obj.SendTo(s);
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
            return new[] { Dungeon };
        }

        #endregion
    }
}
