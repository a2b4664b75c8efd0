/*
 * Client-side game controller between a UI and a network session. UI code calls the Do*, Inspect*,
 * Pin* and Show* methods. These check the cached local state (MyPlayer, MyBattle, the entity
 * dictionaries) and then do one of three things: send a request straight through _net, park it in
 * the single _nextQuery slot, or hand it to the UI inside an accept/decline event. Every event
 * goes into a locked queue and reaches _ui only when OnUpdate drains it. The host must call
 * OnUpdate repeatedly: it fires queued events, runs each received server command against this
 * object, sends the pending query and ticks the battle shot clock once per second. The constructor
 * starts a TCP connect, and network calls work only after OnConnectionSuccess has stored the
 * session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using NUtility.Shared;
using NUtility.Shared.Logging;
using NUtility.Shared.Network;
using ThePit.Logic.Battles;
using ThePit.Logic.Crafting;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Events;
using ThePit.Logic.Fighters;
using ThePit.Logic.Guilds;
using ThePit.Logic.Items;
using ThePit.Logic.Network;
using ThePit.Logic.Network.Requests;
using ThePit.Logic.Quests;
using ThePit.Logic.Players;

namespace ThePit.Logic.Client
{
    /// <summary>
    /// Implements both IPitClient and IPitConsumer. As an IPitConsumer it receives FireEvent calls
    /// itself, but it only queues them, and OnUpdate later forwards the queued events to _ui.
    /// </summary>
    public class PitClient : IPitClient, IPitConsumer
    {
        /// <summary>
        /// Client-side caches of game objects, exposed through the matching read-only properties.
        /// In this class Guilds is searched by name when creating a guild, and Items and Fighters
        /// are checked by id before pin requests are sent.
        /// </summary>
        readonly PitClientDictionary<PitFighter> _fighters = new PitClientDictionary<PitFighter>();
        readonly PitClientDictionary<PitPlayer> _players = new PitClientDictionary<PitPlayer>();
        readonly PitClientDictionary<PitItem> _items = new PitClientDictionary<PitItem>();
        readonly PitClientDictionary<PitGuild> _guilds = new PitClientDictionary<PitGuild>();
        readonly PitClientDictionary<PitDungeon> _dungeons = new PitClientDictionary<PitDungeon>();
        readonly PitClientDictionary<PitSquad> _squads = new PitClientDictionary<PitSquad>();
        readonly PitClientDictionary<PitQuest> _quests = new PitClientDictionary<PitQuest>();
        /// <summary>
        /// Events waiting for _ui, fired in first-in first-out order. Every access happens under
        /// lock(_events), so an enqueue from outside OnUpdate, such as from the connection
        /// callbacks, cannot interleave with a dequeue.
        /// </summary>
        readonly Queue<GameEventArgs> _events = new Queue<GameEventArgs>();
        //=============== ^^^^ LOGIC TO CLIENT DICTIONARY ABOVE ^^^^ ===============
        readonly IBraratorLogger _logger;
        /// <summary>
        /// Receives every queued event, one at a time, from FireQueuedEvents. An exception it
        /// throws is caught and passed to _logger.E, so the remaining events still go out.
        /// </summary>
        readonly IPitConsumer _ui;       

        /// <summary>
        /// Assigned only after the session reports IsConnected in OnConnectionSuccess, so it stays
        /// null while connecting. Methods that call _net.Send without checking IsConnected expect a
        /// connection to exist.
        /// </summary>
        ClientSession _net;
        /// <summary>
        /// Starts at int.MinValue, so the first DoSaveSettings call sends unless the settings'
        /// LastChangedId equals that value. Afterwards it holds the id that was last sent.
        /// </summary>
        int _lastSettingsChangeId = int.MinValue;
        /// <summary>
        /// Set by Disconnect and never cleared in this class, so IsConnected stays false afterwards
        /// even if _net still reports a connection.
        /// </summary>
        bool _disconnected;
        /// <summary>
        /// One-slot queue for inspect and search requests. Each assignment overwrites the previous
        /// one, and OnUpdate sends at most one per call. If InspectPlayer and then InspectSquad run
        /// before the next update, only the squad request is sent.
        /// </summary>
        ClientRequest _nextQuery;
        /// <summary>
        /// UTC time at which OnSecond next runs. Its default value lies in the past, so the first
        /// connected update that reaches the check fires OnSecond immediately.
        /// </summary>
        DateTime _nextOnSecondUtc;
        
        /// <summary>
        /// Per-frame pump for the host. Queued events are fired before the connection check, so
        /// connection-failure and disconnect events still reach the UI when there is no live
        /// session to read from.
        /// </summary>
        public void OnUpdate()
        {
            FireQueuedEvents();
            if (!IsConnected)
                return;

            // Drains every command currently available and ends when the session returns null. The
            // step uses _net?., so a null session also ends the loop.
            for (var next = _net.GetNextCommand(); next != null; next = _net?.GetNextCommand())
            {
                // Execute receives this client, so a command acts on its state and can queue
                // events through FireEvent. Recycle runs in finally after success or failure, and
                // the command is not touched afterwards.
                try { next.Execute(this); }
                catch(Exception ex) { _logger.E(this, nameof(OnUpdate), ex); }
                finally { next.Recycle(); }
                // Fires whatever this command queued before the next command executes, so the UI
                // sees events in command order.
                FireQueuedEvents();
            }

            FireQueuedEvents();

            //process next request
            if (_nextQuery != null)
            {
                // Sent only after all incoming commands were handled, then cleared so the same
                // query goes out once.
                _net.Send(_nextQuery);
                _nextQuery = null;
            }

            // The next tick is scheduled from the current time rather than by adding a second to
            // the old target, so a stall produces one OnSecond call instead of a burst. If an
            // update arrives 3.4 s after the last tick, OnSecond runs once and the next tick is
            // due 1 s later.
            var utc = DateTime.UtcNow;
            if (utc >= _nextOnSecondUtc)
            {
                _nextOnSecondUtc = utc.AddSeconds(1);
                OnSecond();
            }
        }

        /// <summary>
        /// Counts down the shot clock of the battle's active fighter by one per tick, and only
        /// while that fighter CanTakeAction. With no battle or no active fighter nothing changes.
        /// </summary>
        void OnSecond()
        {
            var activeFighter = MyBattle?.ActiveFighter;
            if (activeFighter != null && activeFighter.CanTakeAction)
                activeFighter.ShotClock--;
        }

        /// <summary>
        /// Only queues the event. It reaches _ui on a later OnUpdate, or during the current one if
        /// this is called while a command is executing.
        /// </summary>
        public void FireEvent(GameEventArgs e)
        { lock (_events) { _events.Enqueue(e); } }

        /// <summary>
        /// Dequeues one event per lock acquisition, so the lock is never held while _ui handles an
        /// event. Events a handler queues are picked up by this same loop.
        /// </summary>
        void FireQueuedEvents()
        {
            for (var next = GetNextEvent(); next != null; next = GetNextEvent())
            {
                try { _ui.FireEvent(next); }
                catch (Exception ex) { _logger.E(this, "FireEvents", ex); }
            }
        }
        
        /// <summary>
        /// Returns null on an empty queue, which is what ends the loops in FireQueuedEvents.
        /// </summary>
        GameEventArgs GetNextEvent()
        {
            GameEventArgs e;
            lock (_events)
            {
                e = _events.Count == 0 ? null : _events.Dequeue();
            }
            return e;
        }

        /// <summary>
        /// Queues the not-enough-Silvers popup. The optional text is passed through unchanged,
        /// ahead of cost in the event constructor.
        /// </summary>
        public void ShowNotEnoughMoney(string title, int cost, string text = null)
        {
            var e = new ShowNotEnoughMoneyPopupEventArgs(title, text, cost);
            FireEvent(e);
        }

        /// <summary>
        /// Builds the guild-funds message from MyPlayer's current guild, which is treated as absent
        /// when MyPlayer is null. With cost 12500 and a guild Foo holding 3000, the text adds 'That
        /// costs 12,500 Guild Silvers!' and '&lt;Foo&gt; only has 3,000 Guild Silvers!'. The digit
        /// grouping follows the current culture.
        /// </summary>
        public void ShowNotEnoughGuildMoney(string title, int cost, string description)
        {
            var guild = MyPlayer?.Guild;
            string text;
            if (guild == null)
            {
                text = description +
                    "\n\nThat costs " + cost.ToString("#,0") + " Guild Silvers!" +
                    "\n\nYou are not in a guild!";
            }
            else
            {
                text = description +
                    "\n\nThat costs " + cost.ToString("#,0") + " Guild Silvers!" +
                    "\n\n<" + guild.Name + "> only has " + guild.Money.Value.ToString("#,0") + " Guild Silvers!";
            }
            ShowPopup(title, text);
        }

        public void ShowNotEnoughSkulls(string title, int cost)
        {
            // Reads MyPlayer.Crafting.Skull with no null check, so a logged-in player is required.
            // Zero or fewer skulls get the 'don't have any' wording; otherwise cost 5 with 2
            // skulls reads 'You only have 2!'.
            var skulls = MyPlayer.Crafting.Skull;
            string text;
            if (skulls <= 0)
                text = "That costs " + cost.ToString("#,0") + " PvP Skulls!" +
                            "\n\nYou don't have any!";
            else
                text = "That costs " + cost.ToString("#,0") + " PvP Skulls!" +
                            "\n\nYou only have " + skulls.ToString("#,0") + "!";
            ShowPopup(title, text);
        }

        /// <summary>
        /// Generic popup. Like every Show* method it only queues an event and returns at once.
        /// </summary>
        public void ShowPopup(string title, string text)
        {
            var e = new ShowPopupEventArgs(title, text);
            FireEvent(e);
        }

        /// <summary>
        /// Shorthand overload that passes null for both button captions.
        /// </summary>
        public void ShowAcceptDecline(int cost, string title, string text, ClientRequest acceptRequest, ClientRequest declineRequest = null)
        { ShowAcceptDecline(cost, title, text, null, null, acceptRequest, declineRequest); }

        /// <summary>
        /// Packs the cost, texts and both requests into one event; nothing is sent here. Callers
        /// pass 0 when an action is free, and DoItemScrap passes a negative cost.
        /// </summary>
        public void ShowAcceptDecline(int cost, string title, string text, string acceptButtonText, string declineButtonText, ClientRequest acceptRequest, ClientRequest declineRequest = null)
        {
            var e = new ShowAcceptDeclineEventArgs(cost, title, text, acceptButtonText, declineButtonText, acceptRequest, declineRequest);
            FireEvent(e);
        }

        /// <summary>
        /// Stores the request in _nextQuery, replacing any pending query, instead of sending it.
        /// OnUpdate sends it.
        /// </summary>
        public void InspectPlayer(PitPlayer player)
        {
            _nextQuery = InspectPlayerRequest.Get(player);
        }

        public void InspectGuildMembers(PitGuild guild)
        {
            _nextQuery = InspectGuildMembersRequest.Get(guild);
        }

        public void InspectSquad(PitSquad squad)
        {
            _nextQuery = InspectSquadRequest.Get(squad);
        }

        public void InspectQuest(PitQuest quest)
        {
            // 'Opening Story...' marks a story request as already pending, so repeat calls while
            // waiting do nothing. A null or empty story sets that marker and queues the request.
            // Any other text is shown in a popup.
            if (string.Equals(quest.Story, "Opening Story..."))
                return;
            if (string.IsNullOrEmpty(quest.Story))
            {
                quest.Story = "Opening Story...";
                _nextQuery = InspectQuestRequest.Get(quest);
                return;
            }
            var e = new ShowQuestStoryEventArgs(quest.Story);
            FireEvent(e);
        }

        public void ToggleIgnore(PitPlayer player)
        {
            // Reference comparison with MyPlayer. Ignoring oneself is rejected before any social
            // checks.
            if (player == MyPlayer)
            {
                ShowPopup("Ignore Player Failed",
                    "You cannot ignore yourself!" +
                        "\n\nWell.. You can, I guess, but that isn't very healthy.");
                return;
            }

            var social = MyPlayer.Social;
            // A full ignore list blocks only new entries. A player already ignored passes the
            // check, since this call toggles and would remove them.
            if (social.IsIgnoredFull && !social.IsIgnored(player))
            {
                var text = "You are already ignoring " + PlayerSocial.MAX_IGNORE + " players!\nUn-ignore someone else first!";
                ShowPopup("Ignore Player Failed", text);
                return;
            }

            var request = PlayerIgnoreRequest.Get(player);
            // Sent without confirmation. The local social lists are not changed here.
            _net.Send(request);
        }

        public void ToggleFriend(PitPlayer player)
        {
            if (player == MyPlayer)
            {
                ShowPopup("Friend Player Failed",
                    "You are already your own best friend!" +
                        "\n\n...and that is kind of sad...");
                return;
            }

            var social = MyPlayer.Social;
            // Same rule as ToggleIgnore: the MAX_FRIENDS limit only blocks adding someone who is
            // not yet a friend.
            if (social.IsFriendsFull && !social.IsFriend(player))
            {
                var text = "You are already friends with " + PlayerSocial.MAX_FRIENDS + " players!\nUn-friend someone else first!";
                ShowPopup("Friend Player Failed", text);
                return;
            }

            var request = PlayerFriendRequest.Get(player);
            _net.Send(request);
        }

        /// <summary>
        /// Returns quietly before login (MyPlayer null). Settings are sent only when their
        /// LastChangedId differs from the id recorded at the last send, so repeated calls with
        /// unchanged settings send nothing. The id is recorded before the request goes out.
        /// </summary>
        public void DoSaveSettings()
        {
            if (MyPlayer == null)
                return;
            
            var settings = MyPlayer.Settings;
            if (_lastSettingsChangeId == settings.LastChangedId)
                return;
            _lastSettingsChangeId = settings.LastChangedId;
            _net.Send(SetSettingsRequest.Get(settings));
        }

        /// <summary>
        /// showOnlyOnSuccess suppresses the failure popups and leaves only the purchase offer.
        /// TestCanAddItems uses it after its own 'storage full' popup, so the player also gets an
        /// offer to raise the cap when it is affordable. With the flag set and too little money,
        /// nothing is shown at all.
        /// </summary>
        public void DoIncreaseCapItems(bool showOnlyOnSuccess = false)
        {
            var caps = MyPlayer.Caps;

            if (caps.CanIncreaseItems)
            {
                var items = caps.NextItemsCap;
                var cost = caps.IncreaseItemsCost;

                // Money is checked before the offer, so an unaffordable offer never appears. The
                // confirmation carries IncreaseItemsCost as its cost.
                if (MyPlayer.Money.Value >= cost)
                {
                    var request = CapIncreaseItemsRequest.Get();
                    ShowAcceptDecline(cost, "Increase Item Max", "Increase your item storage max to " + items + "?", request);
                    return;
                }
                else if (!showOnlyOnSuccess)
                {
                    ShowNotEnoughMoney("Increase Item Max", cost, "Next Item Storage Max = " + items);
                    return;
                }
            }
            else if(!showOnlyOnSuccess)
                ShowPopup("Increase Max Failed", "Item storage cap is already at max! (" + caps.Items + ")");            
        }
        /// <summary>
        /// Same flow as DoIncreaseCapItems, using the squad cap values. TestCanAddSquads calls it
        /// in success-only mode.
        /// </summary>
        public void DoIncreaseCapSquads(bool showOnlyOnSuccess = false)
        {
            var caps = MyPlayer.Caps;

            if (caps.CanIncreaseSquads)
            {
                var squads = caps.NextSquadsCap;
                var cost = caps.IncreaseSquadsCost;

                if (MyPlayer.Money.Value >= cost)
                {
                    var request = CapIncreaseSquadsRequest.Get();
                    ShowAcceptDecline(cost, "Increase Squad Max", "Increase your squad max to " + squads + "?", request);
                    return;
                }
                else if(!showOnlyOnSuccess)
                {
                    ShowNotEnoughMoney("Increase Squad Max", cost, "Next Squad Max = " + squads);
                    return;
                }
            }
            else if(!showOnlyOnSuccess)
                ShowPopup("Increase Max Failed", "Squad cap is already at max! (" + caps.Squads + ")");
        }
        /// <summary>
        /// Same flow as DoIncreaseCapItems, using the fighter cap values. TestCanAddFighters calls
        /// it in success-only mode.
        /// </summary>
        public void DoIncreaseCapFighters(bool showOnlyOnSuccess = false)
        {
            var caps = MyPlayer.Caps;

            if (caps.CanIncreaseFighters)
            {
                var fighters = caps.NextFightersCap;
                var cost = caps.IncreaseFightersCost;

                if (MyPlayer.Money.Value >= cost)
                {
                    var request = CapIncreaseFightersRequest.Get();
                    ShowAcceptDecline(cost, "Increase Fighter Max", "Increase your fighter storage max to " + fighters + "?", request);
                    return;
                }
                else if(!showOnlyOnSuccess)
                {
                    ShowNotEnoughMoney("Increase Fighter Max", cost, "Next Fighter Storage Max = " + fighters);
                    return;
                }
            }
            else if(!showOnlyOnSuccess)
                ShowPopup("Increase Max Failed", "Fighter storage cap is already at max! (" + caps.Fighters + ")");
        }
        
        /// <summary>
        /// Throws instead of showing a popup when there is no live session, so callers must check
        /// IsConnected first or handle the exception. The credentials go straight to the session.
        /// </summary>
        public void DoLogin(string name, string password, string deviceId, string deviceInfo)
        {
            if (!IsConnected)
                throw new Exception("Not Connected");
            _net.Login(name, password, deviceId, deviceInfo);
        }

        /// <summary>
        /// Same precondition as DoLogin. The account data is passed unchanged to the session.
        /// </summary>
        public void DoCreateAccount(string name, string password, string email, string deviceId, string deviceInfo)
        {
            if (!IsConnected)
                throw new Exception("Not Connected");
            _net.CreateAccount(name, password, email, deviceId, deviceInfo);
        }

        /// <summary>
        /// Same precondition as DoLogin. Only the email and device data are passed on.
        /// </summary>
        public void DoResetPassword(string email, string deviceId, string deviceInfo)
        {
            if (!IsConnected)
                throw new Exception("Not Connected");
            _net.ResetPassword(email, deviceId, deviceInfo);
        }        

        /// <summary>
        /// CanTogglePvP supplies the failure text used in the popup.
        /// </summary>
        public void DoTogglePvP()
        {
            string text;
            if (!MyPlayer.CanTogglePvP(out text))
            {
                ShowPopup("Toggle PvP Failed", text);
                return;
            }

            var request = PlayerTogglePvPRequest.Get();

            // Turning PvP off updates the local MyPlayer immediately and sends without
            // confirmation. Turning it on needs the player to accept, and the local flag is not
            // changed on that path.
            if (MyPlayer.PvP)
            {
                MyPlayer.PvP = false;
                _net.Send(request);//toggle off, not reversable, save time!
                return;
            }
            else
            {
                ShowAcceptDecline
                    (0, "Player vs Player",
                        "Bonus Xp from all combat!" +
                            "\nPvP Skull Rewards for worthy kills!" +
                            "\nGuard, Harvest, and Search for treasure!" +
                            "\n\nDo you want to turn Player vs Player on?",
                    request);
            }
        }

        /// <summary>
        /// Flips MyPlayer's membership in ToggledAiPlayers locally: Remove returns false when the
        /// player is absent, and then the player is added. The request follows immediately. With no
        /// battle there is no change and no request.
        /// </summary>
        public void DoToggleBattleAiControl()
        {
            if (MyBattle == null)
                return;
            if (!MyBattle.ToggledAiPlayers.Remove(MyPlayer))
                MyBattle.ToggledAiPlayers.Add(MyPlayer);
            _net.Send(ToggleBattleAiRequest.Get());
        }

        /// <summary>
        /// Sent as given, with no local check on the code.
        /// </summary>
        public void DoPromoCode(string promoCode)
        {
            var request = SubmitPromoCodeRequest.Get(promoCode);
            _net.Send(request);
        }

        /// <summary>
        /// Accepts 1 to 64 characters. Null, empty or longer input gets the failure popup and
        /// nothing is sent.
        /// </summary>
        public void DoMagicalSpell(string magicalSpell)
        {
            if (!string.IsNullOrEmpty(magicalSpell) && magicalSpell.Length <= 64)
            {
                var request = SubmitMagicalSpellRequest.Get(magicalSpell);
                _net.Send(request);
                return;
            }
            ShowPopup("Cast Spell Failed", "That is not a magical spell!" +
                "\n\nYou tempt fate with your bumbling foolishness!");
        }
        
        /// <summary>
        /// The text first goes through PrepareChatInput, and an empty result returns silently. Text
        /// starting with '/' or ':' skips every channel check and is sent to the given channel.
        /// </summary>
        public void DoChat(ChatFilterType channel, string text)
        {
            text = text.PrepareChatInput();
            if (string.IsNullOrEmpty(text))
                return;

            if (!text.StartsWith("/") && !text.StartsWith(":"))
            {
                switch (channel)
                    {
                        // Any channel not listed below throws instead of sending.
                        default: throw new Exception("Bad Chat Channel: " + channel);
                        case ChatFilterType.MinorEvent:
                        case ChatFilterType.World:
                        case ChatFilterType.Market: break;
                        // Team and Battle chat both need a current battle.
                        case ChatFilterType.Team:
                        case ChatFilterType.Battle:
                        {
                            if (MyBattle != null)
                                break;
                            ShowPopup("Chat Message Failed", "You are not in a battle!");
                            return;//error
                        }
                        case ChatFilterType.Guild:
                        {
                            if (MyPlayer.Guild != null)
                                break;
                            ShowPopup("Chat Message Failed", "You are not in a guild!");
                            return;//error
                        }
                        // Map chat needs either the selected squad's dungeon or a battle that has
                        // a dungeon. Only when both are missing is the popup shown.
                        case ChatFilterType.Map:
                        {
                            if (SelectedDungeon == null && (MyBattle == null || MyBattle.Dungeon == null))
                            {
                                ShowPopup("Chat Message Failed", "You do not have a squad selected!");
                                return;//error
                            }
                            break;
                        }
                        // Private chat has no local precondition.
                        case ChatFilterType.Private: break;
                    }
            }
            var request = ChatRequest.Get(channel, text);
            _net.Send(request);
        }

        /// <summary>
        /// Returns true when there is room. When storage is full it shows the full-storage popup
        /// and then calls DoIncreaseCapFighters in success-only mode, which can queue a second
        /// event offering a larger cap.
        /// </summary>
        bool TestCanAddFighters()
        {
            if (!MyPlayer.Fighters.IsFull)
                return true;

            string text =
                "You already have " + MyPlayer.Fighters.Count + " fighters!" +
                    "\nIncrease your storage max or DISMISS one first!" +
                    "\nCurrent Max is " + MyPlayer.Caps.Fighters + " Fighters";
            ShowPopup("Add Fighter Failed", text);
            DoIncreaseCapFighters(showOnlyOnSuccess:true);
            return false;
        }

        /// <summary>
        /// Same pattern as TestCanAddFighters for item storage, offering an item cap increase.
        /// </summary>
        bool TestCanAddItems()
        {
            if (!MyPlayer.Items.IsFull)
                return true;
            string text =
                "You already have " + MyPlayer.Items.Count + " items!" +
                    "\nIncrease your storage max or SCRAP some first!" +
                    "\nCurrent Max is " + MyPlayer.Caps.Items + " Items";
            ShowPopup("Add Item Failed", text);
            DoIncreaseCapItems(showOnlyOnSuccess: true);
            return false;
        }

        /// <summary>
        /// Same pattern as TestCanAddFighters for squads, offering a squad cap increase.
        /// </summary>
        bool TestCanAddSquads()
        {
            if (!MyPlayer.Squads.IsFull)
                return true;
            string text =
                "You already have " + MyPlayer.Squads.Count + " squads!" +
                    "\nIncrease your max or RECALL one first!" +
                    "\nCurrent Max is " + MyPlayer.Caps.Squads + " Squads";
            ShowPopup("Deploy Squad Failed", text);
            DoIncreaseCapSquads(showOnlyOnSuccess: true);
            return false;
        }

        /// <summary>
        /// The fee is zero when the receiver is staff; otherwise it depends on whether an item is
        /// attached. The affordability check includes the fee: sending 500 Silvers with a fee of 20
        /// needs at least 520 on hand, and 520 is also the cost shown on the confirmation.
        /// </summary>
        public bool DoMailSend
            (PitPlayer receiver, string subject, string body, int silvers, PitItem item)
        {
            var fee = receiver.StaffMember ? 0 : (item == null ? SilverCost.SEND_MAIL_FEE_NO_ITEM : SilverCost.SEND_MAIL_FEE_WITH_ITEM);
            
            var totalCost = silvers + fee;
            if (totalCost > MyPlayer.Money.Value)
            {
                // The fee note is added only when Silvers are being sent; a mail without Silvers
                // reports just the total.
                if (silvers > 0)
                    ShowNotEnoughMoney("Send Mail Failed", totalCost, "(+" + fee + " Silvers fee)");
                else
                    ShowNotEnoughMoney("Send Mail Failed", totalCost, null);
                return false;
            }

            string text;
            // CanSendMail's text is used only on failure. On success the variable is overwritten
            // below with the confirmation wording.
            if (!MyPlayer.CanSendMail(receiver, silvers, item, out text))
            {
                ShowPopup("Send Mail Failed", text);
                return false;
            }

            if (silvers > 0 && item != null)
                text = "Send " + silvers.ToString("#,0") + " Silvers and an item to " + receiver.Name + "?";
            else if (silvers > 0)
                text = "Send " + silvers.ToString("#,0") + " Silvers to " + receiver.Name + "?";
            else if (item != null)
                text = "Send an item to " + receiver.Name + "?";
            else                
                text = "Send message to " + receiver.Name + "?";
            // The fee line is always appended, so a staff receiver shows '(0 Silvers fee)'.
            text =
                text + "\n\n(" + fee + " Silvers fee)";

            // Subject and body are prepared after the checks. If the mail ends up with no text, no
            // Silvers and no item, the method returns true with nothing sent or shown.
            subject = subject.PrepareMailSubject();
            body = body.PrepareMailBody();
            if(string.IsNullOrEmpty(subject) && string.IsNullOrEmpty(body) && silvers <= 0 && item == null)
                return true;

            var request = MailSendRequest.Get(receiver, subject, body, silvers, item);
            ShowAcceptDecline(totalCost, "Send Mail", text, request);
            return true;
        }

        /// <summary>
        /// The guild mail fee is checked against the player's own money, not the guild's. Returns
        /// false on a failed check and true otherwise, including when subject and body both end up
        /// empty and nothing is sent.
        /// </summary>
        public bool DoMailSendGuild
            (PitGuild guild, string subject, string body, GuildRankType minRank, int expireInDays)
        {
            var cost = SilverCost.SEND_MAIL_FEE_GUILD;
            if (cost > MyPlayer.Money.Value)
            {
                ShowNotEnoughMoney("Guild Mail Failed", cost);
                return false;
            }

            string text;
            if (!MyPlayer.CanSendGuildMail(guild, out text))
            {
                ShowPopup("Guild Mail Failed", text);
                return false;
            }

            // Ranks above NULL are compared by enum order. The rank line is shown only when a
            // minimum is set.
            if(minRank > GuildRankType.NULL)
                text =
                    "Send message to <" + guild.Name + ">" +
                    "\nMinimum Guild Rank: " + minRank;
            else text = 
                "Send message to <" + guild.Name + ">";
            text =
                text + "\n\nExpire in " + expireInDays + " Day(s)";

            subject = subject.PrepareMailSubject();
            body = body.PrepareMailBody();
            if (string.IsNullOrEmpty(subject) && string.IsNullOrEmpty(body))
                return true;

            var request = MailSendGuildRequest.Get(guild, subject, body, minRank, expireInDays);
            ShowAcceptDecline(cost, "Send Guild Mail", text, request);
            return true;
        }

        /// <summary>
        /// Staff-only; other callers get false with no popup. Unlike the other mail methods,
        /// subject and body must both be non-empty after preparation, and the confirmation cost is
        /// 0.
        /// </summary>
        public bool DoMailSendEveryone
            (string subject, string body, int expireInDays)
        {
            if (!MyPlayer.StaffMember)
                return false;

            subject = subject.PrepareMailSubject();
            body = body.PrepareMailBody();
            if (string.IsNullOrEmpty(subject) || string.IsNullOrEmpty(body))
            {
                ShowPopup("DM Mail Failed", "You cannot have an empty Subject or Body!");
                return false;
            }
            
            var request = MailSendEveryoneRequest.Get(subject, body, expireInDays);

            string text =
                "'" + subject + "'" +
                    "\nExpire in " + expireInDays + " Day(s)" +
                    "\nSend this to every player in the game?";

            ShowAcceptDecline(0, "Mail Everyone", text, request);
            return true;
        }

        /// <summary>
        /// Pages above MAX_PAGE return null. A page not yet cached is stored as an empty array
        /// before the request is sent. The caller gets an empty page now, and repeat calls before
        /// any reply return that cached array without sending again.
        /// </summary>
        public MailItem[] GetMailboxPage(byte page)
        {
            if (page > ServerPlayerMailbox.MAX_PAGE)
                return null;
            var box = MyPlayer.ClientMailbox;
            var content = box.GetPage(page);
            if (content != null)
                return content;
            content = new MailItem[0];
            box.SetPage(page, content);
            _net.Send(MailGetPageRequest.Get(page));
            return content;
        }

        /// <summary>
        /// Marks the mail read locally and lowers NewMailCount, never below zero. A body cached in
        /// the mailbox is set and shown at once. Otherwise BodyTemp decides: 'Loading...' returns
        /// without doing anything, any other non-null value is shown, and null leads to
        /// SetBody("Loading...") and a read request.
        /// </summary>
        public void DoMailRead(MailItem mail)
        {
            if (mail == null)
                return;
            var box = MyPlayer.ClientMailbox;
            if (mail.IsNew)
            {
                mail.IsNew = false;
                if (box.NewMailCount > 0)
                    box.NewMailCount--;

            }
            var body = box.GetBody(mail.Id);
            if (string.IsNullOrEmpty(body))
            {
                if (string.Equals(mail.BodyTemp, "Loading..."))
                    return;
                if (mail.BodyTemp != null)
                {
                    var gameEvent = new ShowMailEventArgs(mail);
                    FireEvent(gameEvent);
                    return;
                }
                mail.SetBody("Loading...");
                _net.Send(MailReadRequest.Get(mail));
            }
            else
            {
                mail.SetBody(body);
                var gameEvent = new ShowMailEventArgs(mail);
                FireEvent(gameEvent);
            }
        }

        /// <summary>
        /// Clears the new flag like DoMailRead. Mail with an attachment needs confirmation, with
        /// wording for Silvers, an item (ItemId other than int.MinValue) or both. Mail without an
        /// attachment is deleted immediately.
        /// </summary>
        public void DoMailDelete(MailItem mail)
        {
            if (mail == null)
                return;
            var box = MyPlayer.ClientMailbox;
            if (mail.IsNew)
            {
                mail.IsNew = false;
                if (box.NewMailCount > 0)
                    box.NewMailCount--;
            }
            var request = MailDeleteRequest.Get(mail);
            if(mail.HasAttachment)
            {
                string text;
                if (mail.Silvers > 0 && mail.ItemId != int.MinValue)
                    text = "Delete the Silvers and attached item?!";
                else if (mail.Silvers > 0)
                    text = "Delete the attached Silvers?!";
                else                
                    text = "Delete the attached item!?";

                ShowAcceptDecline(0, "Delete Mail", text, request);
            }
            else _net.Send(request);
        }

        /// <summary>
        /// Only an attached item needs free storage; Silvers-only mail skips that check. On success
        /// the attachment is cleared locally before the request is sent, and the expiry is capped
        /// at three days from now. Mail due in ten days then expires in three, while mail due in
        /// one day is unchanged.
        /// </summary>
        public void DoMailTakeAttachment(MailItem mail)
        {
            if (mail == null)
                return;
            if(mail.AttachedItem != null)
                if (!TestCanAddItems())
                        return;

            string text;
            if (MyPlayer.CanTakeAttachment(mail, out text))
            {
                mail.Silvers = 0;
                mail.ItemId = int.MinValue;
                mail.SetAttachedItem(null);
                
                var limitExpire = DateTime.UtcNow.AddDays(3);
                if (limitExpire < mail.ExpireTimeUtc)
                    mail.ExpireTimeUtc = limitExpire;

                _net.Send(MailTakeAttachmentRequest.Get(mail));
            }
            else ShowPopup("Take Attachment Failed", text);
        }

        //Squads

        public void DoSquadSelect(PitSquad squad)
        {
            // Silently ignores null squads and squads the player cannot select. During a tutorial
            // battle it is blocked with the tutorial popup. SelectedSquad is set locally before
            // the request, so SelectedDungeon and SelectedNode change at once.
            if (squad == null)
                return;
            if (!squad.GetCanSelect(MyPlayer))
                return;

            if (TestInTutorialBattle())
                return;

            SelectedSquad = squad;
            _net.Send(SquadSelectRequest.Get(squad));
        }

        /// <summary>
        /// Wraps the three fighters in an array for PitUtility.ValidateSquad and turns its failure
        /// text into a popup. Returns whether the squad passed.
        /// </summary>
        bool ValidateSquad(PitFighter fighterA, PitFighter fighterB, PitFighter fighterC)
        {
            var squad = new PitFighter[3]
            {
                fighterA,
                fighterB,
                fighterC,
            };

            string text;
            if (PitUtility.ValidateSquad(3, 3, true, MyPlayer, squad, out text))
                return true;
            else ShowPopup("Deploy Squad Failed", text);

            return false;
        }

        /// <summary>
        /// Checks run in a fixed order, and the first failure stops with its own popup: squad
        /// capacity (which may also offer a cap increase), explored checkpoint, CanDeploySquad,
        /// then ValidateSquad. The confirmation lists each fighter as 'Name - Level N TypeName'
        /// plus the target dungeon, at cost 0.
        /// </summary>
        public void DoDeploySquad(DungeonNode node, PitFighter fighterA, PitFighter fighterB, PitFighter fighterC)
        {
            if (!TestCanAddSquads())
                return;

            if(!MyPlayer.Map.ContainsCheckpoint(node))
            {
                ShowPopup("Deploy Squad Failed", "You have not explored that checkpoint!");
                return;
            }

            string text;

            if (!MyPlayer.CanDeploySquad(node, fighterA, fighterB, fighterC, out text))
            {
                ShowPopup("Deploy Squad Failed", text);
                return;
            }

            if (!ValidateSquad(fighterA, fighterB, fighterC))
                return;

            text =
                fighterA.Name + " - Level " + fighterA.Level + " " + fighterA.Type.GetName(fighterA.Race) +
                    "\n" +
                fighterB.Name + " - Level " + fighterB.Level + " " + fighterB.Type.GetName(fighterB.Race) +
                    "\n" +
                fighterC.Name + " - Level " + fighterC.Level + " " + fighterC.Type.GetName(fighterC.Race) +
                    "\n\nSend these fighters to " + node.Dungeon.Name + "?";

            var request = SquadDeployRequest.Get(node, fighterA, fighterB, fighterC);

            ShowAcceptDecline(0, "Deploy Squad", text, request);
        }
        
        /// <summary>
        /// Counts fighters whose equipment reports GetHasDamaged. If any do, the attack needs
        /// confirmation with singular or plural wording; otherwise it is sent at once. Returns true
        /// in both cases once CanSquadAttack passed.
        /// </summary>
        public bool DoSquadAttack(PitSquad mySquad, PitSquad enemy)
        {
            string text;
            if (!MyPlayer.CanSquadAttack(mySquad, enemy, out text))
            {
                ShowPopup("Attack Failed", text);
                return false;
            }

            var request = SquadAttackRequest.Get(mySquad, enemy);

            var damaged = mySquad.Fighters.Count(x => x.Equipment.GetHasDamaged());
            if (damaged > 0)
            {
                var msg = 
                    damaged > 1 ? 
                        "Some of your fighters have damaged equipment!\nDamaged items do not give any bonus!\n\nDo you still want to attack?" :
                        "One of your fighters has damaged equipment!\nDamaged items do not give any bonus!\n\nDo you still want to attack?";
                ShowAcceptDecline(0, "Damaged Gear Warning", msg, "Attack!", "Cancel", request);
            }
            else _net.Send(request);
            return true;
        }

        /// <summary>
        /// Does nothing for another player's squad or an unchanged value, so no redundant request
        /// is sent. The new priority is applied locally before sending.
        /// </summary>
        public void DoSquadSetCombatPriority(PitSquad mySquad, byte combatPriority)
        {
            if (mySquad.Player != MyPlayer || mySquad.CombatPriority == combatPriority)
                return;
            mySquad.CombatPriority = combatPriority;
            var request = SquadSetCombatPriorityRequest.Get(mySquad, combatPriority);
            _net.Send(request);
        }
        
        /// <summary>
        /// Clears the local move and follow targets before sending, so local state no longer holds
        /// a destination while the exit is pending.
        /// </summary>
        public bool DoSquadExit(PitSquad mySquad)
        {
            string text;
            if (!MyPlayer.CanSquadExit(mySquad, out text))
            {
                ShowPopup("Recall Squad Failed", text);
                return false;
            }

            var state = mySquad.State;
            state.SetMoveTarget(null, SquadMoveOption.None, false);
            state.SetFollowTarget(null, false);

            var request = SquadExitRequest.Get(mySquad);
            _net.Send(request);
            return true;
        }

        /// <summary>
        /// Clears only the move target; any follow target is left as it is.
        /// </summary>
        public bool DoSquadGuard(PitSquad mySquad)
        {
            string text;
            if (!MyPlayer.CanSquadGuard(mySquad, out text))
            {
                ShowPopup("Guard Failed", text);
                return false;
            }

            mySquad.State.SetMoveTarget(null, SquadMoveOption.None, false);
            var request = SquadGuardRequest.Get(mySquad);
            _net.Send(request);
            return true;
        }
        
        /// <summary>
        /// SetMoveTarget decides locally whether the move is accepted. When it refuses, nothing is
        /// sent and false is returned. Local state changes before the request goes out.
        /// </summary>
        public bool DoSquadMove(PitSquad mySquad, DungeonNode node, SquadMoveOption option)
        {
            if (mySquad.Player != MyPlayer)
                return false;

            if (!mySquad.State.SetMoveTarget(node, option, false))
                return false;

            var request = SquadMoveRequest.Get(mySquad, node, option);
            _net.Send(request);

            return true;
        }

        /// <summary>
        /// A null target clears following. A squad owned by someone else is allowed only if it
        /// shares MyPlayer's non-null guild, or if it is a non-AI squad of a friend. Every other
        /// squad is refused as an enemy.
        /// </summary>
        public bool DoSquadFollow(PitSquad mySquad, PitSquad target)
        {
            if (mySquad.Player != MyPlayer)
                return false;

            if(target != null && target.Player != MyPlayer)
            {
                if(target.Guild == null || target.Guild != MyPlayer.Guild)
                    if(target.IsAI || !MyPlayer.Social.IsFriend(target.Player))
                    {
                        ShowPopup("Follow Failed", "You cannot follow an enemy squad!");
                        return false;
                    }
            }

            if (!mySquad.State.SetFollowTarget(target, false))
                return false;

            var request = SquadFollowRequest.Get(mySquad, target);
            _net.Send(request);

            return true;
        }

        public bool DoSquadSearch(PitSquad mySquad)
        {
            string text;
            if (!MyPlayer.CanSquadSearch(mySquad, out text))
            {
                ShowPopup("Search Failed", text);
                return false;
            }

            var request = SquadSearchRequest.Get(mySquad);
            
            _net.Send(request);
            return true;
        }

        /// <summary>
        /// DesiredAttackTarget is cleared even when nothing can be cancelled. The request is sent
        /// only when CanCancelAction was true, after the local actions were cancelled.
        /// </summary>
        public void DoSquadCancelAction(PitSquad mySquad)
        {
            if (mySquad.Player != MyPlayer) return;
            mySquad.Client.DesiredAttackTarget = null;
            var state = mySquad.State;
            if (!state.CanCancelAction) return;
            state.CancelAllAction();
            var request = SquadCancelActionRequest.Get(mySquad);
            _net.Send(request);
        }

        /// <summary>
        /// Only a same-node check is done locally. The request carries just the squad, not the
        /// resource.
        /// </summary>
        public void DoSquadStudyResource(PitSquad mySquad, DungeonResource resource)
        {
            if (mySquad.Player != MyPlayer)
                return;
            if (mySquad.Node != resource.Node)
            {
                ShowPopup("Study Failed", "Your squad is not near that resource!");
                return;
            }
            var request = SquadStudyResourceRequest.Get(mySquad);
            _net.Send(request);
        }

        /// <summary>
        /// Returns false silently when CanSquadUnGuard refuses; no popup explains why.
        /// </summary>
        public bool DoSquadUnGuard(PitSquad squad)
        {
            if (!MyPlayer.CanSquadUnGuard(squad))
                return false;
            var request = SquadUnGuardRequest.Get(squad);
            _net.Send(request);
            return true;
        }

        /// <summary>
        /// The resource is used only for the local check; the request identifies just the squad.
        /// </summary>
        public bool DoSquadDestroyResource(PitSquad mySquad, DungeonResource resource)
        {
            string text;
            if (!MyPlayer.CanSquadDestroyResource(mySquad, resource, out text))
            {
                ShowPopup("Destroy Resource Failed", text);
                return false;
            }
            var request = SquadDestroyResourceRequest.Get(mySquad);
            _net.Send(request);
            return true;
        }

        /// <summary>
        /// Costs a fixed SilverCost.TELEPORT_RESOURCE from the player's own money. Money is checked
        /// before the confirmation, which uses 'Teleport' and 'Cancel' captions.
        /// </summary>
        public bool DoSquadTeleportResource(PitSquad mySquad, DungeonResource resource)
        {
            string text;
            if (!MyPlayer.CanSquadTeleportResource(mySquad, resource, out text))
            {
                ShowPopup("Teleport Resource Failed", text);
                return false;
            }

            var cost = SilverCost.TELEPORT_RESOURCE;
            if (cost > MyPlayer.Money.Value)
            {
                ShowNotEnoughMoney("Teleport Resource", cost);
                return false;
            }

            var request = SquadTeleportResourceRequest.Get(mySquad);
            
            text =
                    resource.Name + "\n" +
                        "Instantly move this to your Guild Hall?";
            ShowAcceptDecline
                (cost, "Teleport Resource", text,
                "Teleport", "Cancel", request);
            
            return true;
        }

        /// <summary>
        /// Same flow as DoSquadTeleportResource, with the relic check and
        /// SilverCost.TELEPORT_RELIC.
        /// </summary>
        public bool DoSquadTeleportRelic(PitSquad mySquad, DungeonRelic relic)
        {
            string text;
            if (!MyPlayer.CanSquadTeleportRelic(mySquad, relic, out text))
            {
                ShowPopup("Teleport Relic Failed", text);
                return false;
            }

            var cost = SilverCost.TELEPORT_RELIC;
            if (cost > MyPlayer.Money.Value)
            {
                ShowNotEnoughMoney("Teleport Relic", cost);
                return false;
            }

            var request = SquadTeleportRelicRequest.Get(mySquad);

            text =
                    relic.Name + "\n" +
                        "Instantly move this to your Guild Hall?";
            ShowAcceptDecline
                (cost, "Teleport Relic", text,
                "Teleport", "Cancel", request);

            return true;
        }

        /// <summary>
        /// CanSquadCaptureTerritory returns both a Silvers cost and a message. A zero cost sends at
        /// once and returns true. A positive cost needs uncaptureWithSilvers: without it the
        /// message is shown as a popup; with it, money is checked and a confirmation is queued.
        /// Every positive-cost path returns false, so true means the request was sent directly.
        /// </summary>
        public bool DoSquadCaptureTerritory(PitSquad mySquad, bool uncaptureWithSilvers)
        {
            string text;
            int cost;
            if (!MyPlayer.CanSquadCaptureTerritory(mySquad, out cost, out text))
            {
                ShowPopup("Capture Tile", text);
                return false;
            }
            var request = SquadCaptureTerritoryRequest.Get(mySquad, uncaptureWithSilvers);
            if (cost > 0)
            {
                if (!uncaptureWithSilvers)
                {
                    ShowPopup("Capture Tile", text);
                    return false;
                }
                if (cost > MyPlayer.Money.Value)
                {
                    ShowNotEnoughMoney("Capture Tile", cost);
                    return false;
                }
                ShowAcceptDecline(cost, "Capture Tile", text, request);
                return false;
            }
            else _net.Send(request);
            return true;
        }

        /// <summary>
        /// The resource feeds CanSquadHarvestResource; the request identifies only the squad.
        /// </summary>
        public bool DoSquadHarvestResource(PitSquad mySquad, DungeonResource resource)
        {
            string text;
            if (!MyPlayer.CanSquadHarvestResource(mySquad, resource, out text))
            {
                ShowPopup("Harvest Failed", text);
                return false;
            }
            var request = SquadHarvestRequest.Get(mySquad);
            _net.Send(request);
            return true;
        }

        /// <summary>
        /// Same same-node check as DoSquadStudyResource, for a relic; only the squad goes into the
        /// request.
        /// </summary>
        public void DoSquadStudyRelic(PitSquad mySquad, DungeonRelic relic)
        {
            if (mySquad.Player != MyPlayer)
                return;
            if (mySquad.Node != relic.Node)
            {
                ShowPopup("Study Failed", "Your squad is not near that relic!");
                return;
            }
            var request = SquadStudyRelicRequest.Get(mySquad);
            _net.Send(request);
        }

        //Battles

        public void DoBattleJoin(int battleId)
        {
            // Joining the battle already held in MyBattle does nothing, and a tutorial battle
            // blocks switching.
            if (MyBattle != null && MyBattle.Id == battleId)
                return;//already joined

            if (TestInTutorialBattle())
                return;
            
            var request = BattleJoinRequest.Get(battleId);
            _net.Send(request);
        }

        /// <summary>
        /// Local pre-check for a battle action; any failure returns false with no popup. The
        /// fighter must be able to act, must be controlled or owned by MyPlayer, and must be the
        /// battle's ActiveFighter. A move needs an existing neighbour tile in that direction that
        /// is not naturally blocked, and offhand uses need an offhand. The action must then suit
        /// the fighter's type and race. Battle actions must also appear in GetBattleActions.
        /// </summary>
        public bool DoBattleAction(FighterInstance fighter, FighterAction action)
        {
            if (fighter == null || MyBattle == null)
                return false;
            if (!fighter.CanTakeAction)
                return false;
            if (fighter.Controller != MyPlayer && fighter.MyOwner != MyPlayer)
                return false;
            if (MyBattle.ActiveFighter != fighter)
                return false;
            var loc = fighter.MyLoc;
            if (loc == null)
                return false;

            switch (action)
            {
                case FighterAction.MoveN:
                    if(loc.N == null || loc.N.IsNaturalBlocked)
                        return false;
                    break;

                case FighterAction.MoveS:
                    if(loc.S == null || loc.S.IsNaturalBlocked)
                        return false;
                    break;

                case FighterAction.MoveE:
                    if(loc.E == null || loc.E.IsNaturalBlocked)
                        return false;
                    break;

                case FighterAction.MoveW:
                    if(loc.W == null || loc.W.IsNaturalBlocked)
                        return false;
                    break;

                case FighterAction.UseOffhand:
                case FighterAction.UseOffhand_Alt:
                    if (fighter.Offhand == null)
                        return false;
                    break;
            }

            if (!action.CanDoAction(fighter.Type, fighter.Race))
                return false;

            if (action.IsBattleAction())
            {
                var existing = fighter.GetBattleActions();
                if (!existing.Any(o => o.Action == action))
                    return false; //unusable, or on cooldown
            }

            // Flagged on the fighter before the request goes out.
            fighter.ClientActionIsPending = true;
            var request = BattleActionRequest.Get(fighter, action);
            _net.Send(request);
            return true;
        }

        /// <summary>
        /// Returns true, with a popup, only in a tutorial battle where MyPlayer has a team
        /// (MyTeamId other than int.MinValue). Callers use it to block leaving or switching
        /// battles.
        /// </summary>
        bool TestInTutorialBattle()
        {
            if (MyBattle == null || !MyBattle.IsTutorial || MyBattle.MyTeamId == int.MinValue)
                return false;
            ShowPopup("Exit Tutorial", "Defeat the tutorial enemy first!" +
                "\n\nWrite to Contact@studio.example for help!");
            return true;
        }

        /// <summary>
        /// A normal exit, or a give-up with no combat-active fighters, builds an exit request with
        /// false. It asks for confirmation, warning that the AI takes over, only if one of
        /// MyPlayer's fighters is still combat active; otherwise it sends at once. A real give-up
        /// is refused with an active hardcore fighter or in a skull battle, and is otherwise
        /// confirmed with a warning about damaged gear and no XP.
        /// </summary>
        public void DoBattleExit(bool giveUp)
        {
            if (MyBattle == null)
                return;

            if (TestInTutorialBattle())
                return;

            var myFighters = MyBattle.Fighters.GetFightersByPlayer(MyPlayer);

            if (!giveUp || myFighters == null || !myFighters.Any(o => o.IsCombatActive))
            {
                var request = BattleExitRequest.Get(false);
                if (myFighters != null)
                    if (myFighters.Any(o => o.IsCombatActive))
                    {
                        ShowAcceptDecline(0, "Exit Battle",
                            "The AI will take over until you return!" +
                                "\n\nExit to the world map?",
                            "AI Control", "Cancel", request);
                        return;
                    }
                _net.Send(request);
            }
            else
            {
                if (myFighters.Any(o => o.IsHardcore && o.IsCombatActive))
                {
                    ShowPopup("Give Up Failed", "You cannot give up with a living hardcore fighter!");
                    return;
                }

                if (MyBattle.Fighters.IsSkullBattle)
                {
                    ShowPopup("Give Up Failed", "You cannot give up in a PvP Skull Reward Battle!");
                    return;
                }

                var request = BattleExitRequest.Get(true);

                ShowAcceptDecline(0, "Give Up",
                    "Abandon this battle?" +
                        "\n\nGear will be damaged and no XP is gained!",
                    "Give Up", "Cancel", request);
            }

        }

        //Inventory Items

        public void DoCraftItem(ItemRecipe recipe, int level)
        {
            // Needs free item storage first, which may also offer a cap increase. The level line
            // appears only for recipes that allow choosing a level. An unaffordable recipe shows
            // the money popup instead.
            if (!TestCanAddItems())
                return;

            string text;
            if (!MyPlayer.CanCraftItem(recipe, level, out text))
            {
                ShowPopup("Craft Item Failed", text);
                return;
            }

            var cost = recipe.GetCraftingCost();

            if (cost <= MyPlayer.Money.Value)
            {
                var request = CraftItemRequest.Get(recipe.Id, level);

                if(recipe.CanSelectLevel)
                    text =
                        recipe.Name +
                            "\nLevel " + level +
                            "\n" + recipe.Subtitle +
                            "\n\nCraft this item?";
                else text =
                        recipe.Name +
                        "\n" + recipe.Subtitle +
                        "\n\nCraft this item?";
                    
                ShowAcceptDecline(cost, "Craft Item", text, "Craft Item", "Cancel", request);
            }
            else ShowNotEnoughMoney("Craft Item", cost, null);
        }

        /// <summary>
        /// An item already on the fighter returns true and nothing is sent. Items not marked NoDrop
        /// need confirmation because equipping binds them; NoDrop items are sent straight away. The
        /// level warning is queued afterwards, so when a confirmation was queued the UI gets both
        /// events in that order.
        /// </summary>
        public bool DoItemEquipSwap(PitFighter fighter, EquipmentItem item, EquipmentSlot slot)
        {
            if (fighter.Equipment.Contains(item))
                return true;

            string text;
            if (!MyPlayer.CanEquipItemSwap(fighter, item, slot, out text))
            {
                ShowPopup("Equip Fighter Failed", text);
                return false;
            }

            var request = ItemEquipSwapRequest.Get(fighter, item, slot);

            if (!item.NoDrop)
                ShowAcceptDecline(0, "Bind Item Warning",
                    "Using this item will bind it to your account!" +
                        "\nBound items cannot be traded or sold!", "Bind Item", "Cancel", request);
            else _net.Send(request);

            var dungeon = fighter.MyDungeon;
            if(dungeon != null && item.Level > dungeon.MaxItemLevel)
            {
                var power = 
                    "You equipped a Level " + item.Level + " item!" +
                        "\nThis dungeon only allows items Level " + dungeon.MaxItemLevel + " and below!" +
                        "\nYou will not be able to fight with it here!";
                ShowPopup("Item Power Warning", power);
            }
            return true;
        }

        /// <summary>
        /// Needs free item storage before unequipping; a full inventory shows that popup and
        /// returns false.
        /// </summary>
        public bool DoItemUnequip(PitFighter fighter, EquipmentSlot slot)
        {
            if (!TestCanAddItems())
                return false;

            EquipmentItem hasItem;
            string text;
            if (!MyPlayer.CanUnequipItem(fighter, slot, out hasItem, out text))
            {
                ShowPopup("Unequip Item Failed", text);
                return false;
            }

            var request = ItemUnequipRequest.Get(fighter, slot);
            _net.Send(request);

            return true;
        }

        /// <summary>
        /// The scrap value goes into the confirmation as a negative cost.
        /// </summary>
        public bool DoItemScrap(PitItem item)
        {
            string text;
            if (!MyPlayer.CanScrapItem(item, out text))
            {
                ShowPopup("Scrap Item Failed", text);
                return false;
            }
            
            var silvers = item.ScrapValue;
            var msg = GetPopupDescription(item);

            var request = ItemScrapRequest.Get(item);

            ShowAcceptDecline(-silvers, "Scrap Item", msg, "Scrap Item", "Cancel", request);
            return true;
        }

        /// <summary>
        /// Key names not on the keychain return without a popup.
        /// </summary>
        public void DoDeleteGateKey(string keyName)
        {
            if (!MyPlayer.Keychain.Contains(keyName))
                return;

            var request = DeleteGateKeyRequest.Get(keyName);
            var text =
                "'" + keyName + "'" +
                    "\n\nReally delete this gate key?";

            ShowAcceptDecline
                (0, "Delete Gate Key", text,
                "Delete Key", "Cancel", request);
        }

        //Auction House

        public bool DoAuctionSet
            (PitItem item, int minBid, int buyout, double days, bool myGuildOnly)
        {
            string text;
            if (!MyPlayer.CanSetItemAuction(item, minBid, buyout, days, myGuildOnly, out text))
            {
                ShowPopup("Auction Failed", text);
                return false;
            }

            var request =
                AuctionSetItemRequest.Get(item, minBid, buyout, days, myGuildOnly);

            // Builds the confirmation summary. With minBid 1000, buyout 0, 2.5 days and public
            // visibility, the item description is followed by '1,000 Silvers Minimum Bid' and then
            // '2.5 Days Public Auction'. The buyout line appears only when buyout is above 0, and
            // the confirmation cost is 0.
            var msg =
                GetPopupDescription(item) +
                    "\n" + minBid.ToString("#,0") + " Silvers Minimum Bid" +
                    "\n";
            if (buyout > 0)
                msg += buyout.ToString("#,0") + " Silvers Buyout" +
                    "\n";
            if (myGuildOnly)
                msg += days.ToString("0.0") + " Days Guild Only Auction";
            else
                msg += days.ToString("0.0") + " Days Public Auction";
                        
            ShowAcceptDecline(0, "Create Auction", msg, request);
            return true;
        }

        public bool DoAuctionSet
            (PitFighter fighter, int minBid, int buyout, double days, bool myGuildOnly)
        {
            string text;
            if (!MyPlayer.CanSetFighterAuction(fighter, minBid, buyout, days, myGuildOnly, out text))
            {
                ShowPopup("Auction Failed", text);
                return false;
            }

            var request =
                AuctionSetFighterRequest.Get(fighter, minBid, buyout, days, myGuildOnly);

            // Same summary format as the item overload, headed by the fighter's popup description.
            var msg =
                GetPopupDescription(fighter) +
                    "\n" + minBid.ToString("#,0") + " Silvers Minimum Bid" +
                    "\n";
            if (buyout > 0)
                msg += buyout.ToString("#,0") + " Silvers Buyout" +
                    "\n";
            if (myGuildOnly)
                msg += days.ToString("0.0") + " Days Guild Only Auction";
            else
                msg += days.ToString("0.0") + " Days Public Auction";
                        
            ShowAcceptDecline(0, "Create Auction", msg, request);
            return true;
        }

        /// <summary>
        /// Cancelling a sale is confirmed at cost 0.
        /// </summary>
        public bool DoAuctionCancel(PitItem item)
        {
            string text;
            if (!MyPlayer.CanCancelAuction(item, out text))
            {
                ShowPopup("Cancel Sale Failed", text);
                return false;
            }

            var request = AuctionCancelItemRequest.Get(item);
            var msg = GetPopupDescription(item) + "\n\nCancel this item sale?";
            ShowAcceptDecline(0, "Cancel Sale", msg, request);
            return true;
        }

        public bool DoAuctionCancel(PitFighter fighter)
        {
            string text;
            if (!MyPlayer.CanCancelAuction(fighter, out text))
            {
                ShowPopup("Cancel Sale Failed", text);
                return false;
            }

            var request = AuctionCancelFighterRequest.Get(fighter);
            var msg = GetPopupDescription(fighter) + "\n\nCancel this fighter sale?";
            ShowAcceptDecline(0, "Cancel Sale", msg, request);
            return true;
        }

        /// <summary>
        /// The item is marked RecentAuction and added to RecentAuctionItems before any check, so
        /// this happens even when the bid is then refused.
        /// </summary>
        public void DoAuctionBid(PitItem item, int myMaxBid)
        {
            item.RecentAuction = true;
            MyPlayer.RecentAuctionItems.Add(item);

            if (!TestCanAddItems())
                return;

            string text;
            if(!MyPlayer.CanBidOnItem(item, myMaxBid, out text))
            {
                ShowPopup("Auction Bid Failed", text);
                return;
            }

            // When MyPlayer is already the top bidder, raising the maximum counts as costing
            // nothing now, so the money check passes. Otherwise the whole myMaxBid must be on
            // hand: bidding 2,000 with 1,500 fails unless already the top bidder.
            var cost = item.Auction.Bidder == MyPlayer ? 0 : myMaxBid;
            if (cost <= MyPlayer.Money.Value)
            {
                var request = ItemBidRequest.Get(item, myMaxBid);
                var msg = GetPopupDescription(item) + "\n\nSet Your Maximum Bid: " + myMaxBid.ToString("#,0") + " Silvers";
                ShowAcceptDecline(cost, "Bid On Item", msg, "Set Max Bid", "Cancel", request);
            }
            else ShowNotEnoughMoney("Bid On Item", cost);
        }

        /// <summary>
        /// CanBuyoutItem supplies the price, which is compared with current money before the
        /// confirmation.
        /// </summary>
        public void DoAuctionBuyout(PitItem item)
        {
            item.RecentAuction = true;
            MyPlayer.RecentAuctionItems.Add(item);

            if (!TestCanAddItems())
                return;

            int cost; string text;
            if (!MyPlayer.CanBuyoutItem(item, out cost, out text))
            {
                ShowPopup("Auction Buyout Failed", text);
                return;
            }

            if (cost <= MyPlayer.Money.Value)
            {
                var request = ItemBuyoutRequest.Get(item);
                var msg = GetPopupDescription(item) + "\n\nBuy this item out?";
                ShowAcceptDecline(cost, "Buyout Item", msg, "Buyout", "Cancel", request);
            }
            else ShowNotEnoughMoney("Buyout Item", cost);
        }

        /// <summary>
        /// Fighter version of the item bid: recent-auction marking first, then fighter storage, the
        /// bid check and the top-bidder cost rule.
        /// </summary>
        public void DoAuctionBid(PitFighter fighter, int myMaxBid)
        {
            fighter.RecentAuction = true;
            MyPlayer.RecentAuctionFighters.Add(fighter);

            if (!TestCanAddFighters())
                return;

            string text;
            if (!MyPlayer.CanBidOnFighter(fighter, myMaxBid, out text))
            {
                ShowPopup("Auction Bid Failed", text);
                return;
            }

            var cost = fighter.Auction.Bidder == MyPlayer ? 0 : myMaxBid;
            if (cost <= MyPlayer.Money.Value)
            {
                var request = FighterBidRequest.Get(fighter, myMaxBid);
                var msg = GetPopupDescription(fighter) + "\n\nSet Your Maximum Bid: " + myMaxBid.ToString("#,0") + " Silvers";
                ShowAcceptDecline(cost, "Bid On Fighter", msg, "Set Max Bid", "Cancel", request);
            }
            else ShowNotEnoughMoney("Bid On Fighter", cost);
        }

        /// <summary>
        /// Fighter version of the item buyout, with fighter storage checked instead of item
        /// storage.
        /// </summary>
        public void DoAuctionBuyout(PitFighter fighter)
        {
            fighter.RecentAuction = true;
            MyPlayer.RecentAuctionFighters.Add(fighter);

            if (!TestCanAddFighters())
                return;

            int cost; string text;
            if (!MyPlayer.CanBuyoutFighter(fighter, out cost, out text))
            {
                ShowPopup("Auction Buyout Failed", text);
                return;
            }

            if (cost <= MyPlayer.Money.Value)
            {
                var request = FighterBuyoutRequest.Get(fighter);
                var msg = GetPopupDescription(fighter) + "\n\nBuy this fighter out?";
                ShowAcceptDecline(cost, "Buyout Fighter", msg, "Buyout", "Cancel", request);
            }
            else ShowNotEnoughMoney("Buyout Fighter", cost);
        }

        /// <summary>
        /// After CanUnbindItem passes, a zero or negative UnbindCost returns false with no popup.
        /// </summary>
        public bool DoItemUnbind(PitItem item)
        {
            string text;
            if (!MyPlayer.CanUnbindItem(item, out text))
            {
                ShowPopup("Unbind Item Failed", text);
                return false;
            }
            
            var cost = item.UnbindCost;
            if (cost <= 0)
                return false;

            if (MyPlayer.Money.Value >= cost)
            {
                var msg = GetPopupDescription(item);
                var request = ItemUnbindRequest.Get(item);
                ShowAcceptDecline(cost, "Unbind Item", msg, "Unbind Item", "Cancel", request);
                return true;
            }
            else ShowNotEnoughMoney("Unbind Item Failed", cost);
            return false;
        }

        /// <summary>
        /// Checks in order: already at 100 durability, then CanRepair, then GetRepairDurabilityCost
        /// must give a positive cost and a positive resten. The confirmation promises a repair to
        /// 100%.
        /// </summary>
        public bool DoItemRepair(PitItem item)
        {
            if (item.Durability >= 100)
            {
                ShowPopup("Repair Failed", "This item is already fully repaired!");
                return false;
            }

            if (!item.CanRepair)
            {
                ShowPopup("Repair Failed", "You cannot repair that right now!");
                return false;
            }

            int cost, resten;            
            item.GetRepairDurabilityCost(out cost, out resten);
            if (cost <= 0 || resten <= 0)
            {
                ShowPopup("Repair Failed", "This item cannot be repaired!");
                return false;
            }

            if (MyPlayer.Money.Value >= cost)
            {
                var msg = GetPopupDescription(item) + "\n\nRepair item to 100% Durability?";
                var request = ItemRepairRequest.Get(item);
                ShowAcceptDecline(cost, "Repair Item", msg, "Repair Item", "Cancel", request);
                return true;
            }                
            else ShowNotEnoughMoney("Repair Item", cost);
            return false;
        }

        /// <summary>
        /// The target is optional, and the question names it only when one is given. Using an item
        /// is confirmed at cost 0.
        /// </summary>
        public bool DoItemConsume(ConsumableItem item, PitObject target)
        {
            string text;
            if (!MyPlayer.CanUseItem(item, target, out text))
            {
                ShowPopup("Use Item Failed", text);
                return false;
            }

            var msg = (target == null) ?
                "Use " + item.Name + "?" :
                "Use " + item.Name + " on " + target.Name + "?";

            var request = ItemConsumeRequest.Get(item, target);
            ShowAcceptDecline(0, "Use Item", msg, "Use Item", "Cancel", request);
            return true;
        }

        /// <summary>
        /// The relic's rarity sets the cost. The confirmation says whether the bonus is applied
        /// fresh or replaces the item's current RelicBonus, and in that case names the old bonus.
        /// </summary>
        public void DoItemEnhance(EquipmentItem item, DungeonRelic relic)
        {
            string text;
            if (!MyPlayer.CanEnhanceItem(item, relic, out text))
            {
                ShowPopup("Enhance Item Failed", text);
                return;
            }

            var cost = relic.Rarity.GetRelicEnhanceCost();
            if (MyPlayer.Money.Value >= cost)
            {
                var msg = GetPopupDescription(item);
                var bonus = item.Stats.RelicBonus;
                if(bonus == null)
                    msg += "\n\nApply Relic Bonus of " + relic.BonusDescription + "?";
                else msg += "\n\nReplace Relic Bonus with " + relic.BonusDescription + "?" +
                    "\n(Currently " + bonus.BonusDescription + ")";

                var request = ItemEnhanceRequest.Get(item, relic);
                ShowAcceptDecline(cost, "Enhance Item", msg, request);
            }
            else ShowNotEnoughMoney("Enhance Item", cost,
                "Item Bonus: " + relic.BonusDescription);
        }
        
        /// <summary>
        /// Single-fighter form of DoFightersRepairAll.
        /// </summary>
        public void DoFighterRepairAll(PitFighter fighter)
        {
            DoFightersRepairAll(new PitFighter[1] { fighter }); 
        }
        /// <summary>
        /// Sums cost and item count over fighters whose GetRepairAllCost reports both a positive
        /// cost and a positive count; the rest are skipped. For (100, 2), (0, 0) and (40, 1), count
        /// is 2, cost 140 and the question reads 'Repair 3 items?'. When none qualify, a popup says
        /// nothing needs repair. The request carries the full fighters array.
        /// </summary>
        public void DoFightersRepairAll(PitFighter[] fighters)
        {
            var cost = 0;
            var numToRepair = 0;
            var count = 0;
            foreach(var f in fighters)
            {
                int c, n;
                f.GetRepairAllCost(out c, out n);
                if (c > 0 && n > 0)
                {
                    count++;
                    cost += c;
                    numToRepair += n;
                }                
            }

            if(count <= 0)
            {
                ShowPopup("Repair All Items", "No equipped gear needs to be repaired!" +
                    "\n(Common items are not included)");
                return;
            }

            if (cost <= MyPlayer.Money.Value)
            {
                var msg = numToRepair == 1 ?
                    "Repair 1 item?" +
                        "\n(Common items are not included)" :
                    "Repair " + numToRepair + " items?" +
                        "\n(Common items are not included)";
                var request = ThePit.Logic.Network.Requests.FightersRepairRequest.Get(fighters);
                ShowAcceptDecline(cost, "Repair All Items", msg, "Repair All", "Cancel", request);
            }
            else ShowNotEnoughMoney("Repair All Items", cost);
        }

        //Fighters

        public void DoFighterReRollStats(PitFighter fighter)
        {
            // The fixed FIGHTER_REROLL_STATS price is checked only after CanReRollStats passes.
            string text;
            if (!MyPlayer.CanReRollStats(fighter, out text))
            {
                ShowPopup("Re-Roll Fighter Stats", text);
                return;
            }

            if (MyPlayer.Money.Value >= SilverCost.FIGHTER_REROLL_STATS)
            {
                var request = FighterReRollStatsRequest.Get(fighter);
                ShowAcceptDecline(SilverCost.FIGHTER_REROLL_STATS, "Re-Roll Fighter Stats",
                    "Your fighter's BASE STATS will be re-rolled!" +
                        "\n\nThis does NOT change fighter rarity! (Common, Rare, etc)" +
                        "\n\nThe new stats might be worse! Are you sure?", request);
            }
            else ShowNotEnoughMoney("Re-Roll Fighter Stats", SilverCost.FIGHTER_REROLL_STATS);
        }

        /// <summary>
        /// Hardcore hires cost HIRE_HARDCORE_FIGHTER and others HIRE_NORMAL_FIGHTER. The heading
        /// names the type only for hardcore, while the normal message names it in the question.
        /// </summary>
        public void DoFighterHire(FighterType type, bool isHardcore)
        {
            if (!TestCanAddFighters())
                return;

            var cost =
                isHardcore ?
                SilverCost.HIRE_HARDCORE_FIGHTER :
                SilverCost.HIRE_NORMAL_FIGHTER;
            if (MyPlayer.Money.Value >= cost)
            {
                var heading = isHardcore ? "Hire Hardcore " + type : "Hire Normal Fighter";
                var msg = isHardcore ?
                    "Hardcore fighters LOSE UP TO 10% XP on death!" +
                        "\nHardcore fighters might LOSE ONE ITEM on death!" +
                        "\nHardcore fighters GAIN PRIMARY STAT and LUCK BONUS!" +
                        "\nHardcore fighters require PvP is turned ON!" +
                        "\n!! YOU PLAY HARDCORE FIGHTERS AT YOUR OWN RISK !!" :
                    "Hire a normal Level 1 " + type + "?";
                var request = FighterHireRequest.Get(type, isHardcore);
                ShowAcceptDecline(cost, heading, msg, request);
            }
            else ShowNotEnoughMoney("Hire Fighter", cost);
        }

        /// <summary>
        /// Dismissal is free and confirmed with the fighter's popup description.
        /// </summary>
        public bool DoFighterDismiss(PitFighter fighter)
        {
            string text;
            if (!MyPlayer.CanDismissFighter(fighter, out text))
            {
                ShowPopup("Abandon Fighter Failed", text);
                return false;
            }

            var msg =
                GetPopupDescription(fighter) +
                  "\n\nDo you want to abandon this fighter?";
            var request = FighterDismissRequest.Get(fighter);
            ShowAcceptDecline(0, "Abandon Fighter", msg, request);
            return true;
        }

        /// <summary>
        /// Superusers skip the vanity requirement. The helm toggle is sent without confirmation or
        /// cost.
        /// </summary>
        public void DoFighterToggleHelm(PitFighter fighter)
        {
            if (MyPlayer.SuperUser || fighter.Visuals.ShowVanity)
            {
                var request = FighterToggleHelmRequest.Get(fighter);
                _net.Send(request);
            }
            else ShowPopup("Toggle Helm Failed", "You must first turn on this fighter's vanity!");
        }

        public void DoFighterToggleSex(PitFighter fighter)
        {
            // Races with a required sex (anything other than SexType.NULL) cannot switch. After
            // that the same vanity rule as for the helm applies.
            if (fighter.Race.GetRequiredSex() != SexType.NULL)
            {
                ShowPopup("Sex Change Failed", 
                    fighter.Race.GetName() + " fighters cannot change sex!");
                return;
            }

            if (MyPlayer.SuperUser || fighter.Visuals.ShowVanity)
            {
                var request = FighterToggleSexRequest.Get(fighter);
                _net.Send(request);
            }
            else ShowPopup("Sex Change Failed", "You must first turn on this fighter's vanity!");
        }

        /// <summary>
        /// Only the owner or a superuser may toggle. Turning AI control on needs confirmation;
        /// turning it off is sent immediately.
        /// </summary>
        public void DoFighterToggleAi(PitFighter fighter)
        {
            if (!MyPlayer.SuperUser && fighter.Player != MyPlayer)
                return;

            var request = FighterToggleAiRequest.Get(fighter);
            if(!fighter.AiControl)
            {
                ShowAcceptDecline(0, "Fighter AI Control", 
                    "The computer only controls your fighters while you're away." +
                        "\nThis option forces it to always take control." +
                        "\n(Even if you are online in the same battle)" +
                        "\n\nDo you want to turn this on?",
                    "AI Control", "Cancel", request);
            }
            else
                _net.Send(request);
        }

        /// <summary>
        /// Turning vanity off is free but confirmed, and it is refused for the player's hero.
        /// Turning it on costs SHOW_VANITY.
        /// </summary>
        public void DoFighterToggleVanity(PitFighter fighter)
        {
            string text;
            if (fighter.Visuals.ShowVanity)
            {
                if (fighter == MyPlayer.Fighters.MyHero)
                {
                    ShowPopup("Remove Vanity Failed", "You cannot turn off vanity on your hero!");
                    return;
                }

                text =
                    "It costs " + SilverCost.SHOW_VANITY.ToString("#,0") + " Silvers to turn this back on!" +
                        "\n" +
                    "Are you sure you want to turn it off?";
                var request = FighterToggleVanityRequest.Get(fighter);
                ShowAcceptDecline(0, "Remove Vanity", text, request);
                return;
            }

            if(MyPlayer.Money.Value >= SilverCost.SHOW_VANITY)
            {
                var request = FighterToggleVanityRequest.Get(fighter);
                ShowAcceptDecline(SilverCost.SHOW_VANITY, "Fighter Vanity", "Turn on this fighter's vanity effects?", request);
            }
            else ShowNotEnoughMoney("Fighter Vanity", SilverCost.SHOW_VANITY);
        }

        /// <summary>
        /// Random rename at the fixed cost FIGHTER_NAME_RANDOM, after CanRandomRename passes.
        /// </summary>
        public void DoFighterRename(PitFighter fighter)
        {            
            string text;
            if (!MyPlayer.CanRandomRename(fighter, out text))
            {
                ShowPopup("Rename Failed", text);
                return;
            }

            if (MyPlayer.Money.Value >= SilverCost.FIGHTER_NAME_RANDOM)
            {
                var msg =
                     GetPopupDescription(fighter) +
                       "\n\nGenerate a new random name for this fighter?";
                var request = FighterRandomNameRequest.Get(fighter);
                ShowAcceptDecline(SilverCost.FIGHTER_NAME_RANDOM, 
                    "Rename Fighter", msg, request);
            }
            else ShowNotEnoughMoney("Rename Fighter", SilverCost.FIGHTER_NAME_RANDOM);
        }

        /// <summary>
        /// Free, but confirmed with PitConstants.ASCEND_WARNING as the message.
        /// </summary>
        public void DoFighterAscend(PitFighter fighter)
        {            
            string text;
            if (!MyPlayer.CanAscend(fighter, out text))
            {
                ShowPopup("Ascend Failed", text);
                return;
            }
            
            var request = FighterAscendRequest.Get(fighter);
            ShowAcceptDecline(0, "Ascend", PitConstants.ASCEND_WARNING, "Ascend!", "Cancel", request);
        }

        /// <summary>
        /// Owner or superuser only. The SET_PORTRAIT money check applies to superusers as well, and
        /// the portrait data is sent without confirmation.
        /// </summary>
        public void DoFighterSetPortrait(PitFighter fighter, byte[] data)
        {
            if (!MyPlayer.SuperUser && fighter.Player != MyPlayer)
                return;

            if (MyPlayer.Money.Value >= SilverCost.SET_PORTRAIT)
            {
                var request = FighterSetPortraitRequest.Get(fighter, data);
                _net.Send(request);
            }
            else ShowNotEnoughMoney("Set Fighter Portrait", SilverCost.SET_PORTRAIT);
        }

        /// <summary>
        /// Superuser names skip PrepareName, but every name goes through CanChangeFighterName. The
        /// confirmation shows the old and new names.
        /// </summary>
        public void DoFighterSetName(PitFighter fighter, string name)
        {
            if (!MyPlayer.SuperUser)
                name = name.PrepareName(true);

            string text;
            if (!MyPlayer.CanChangeFighterName(fighter, name, out text))
            {
                ShowPopup("Change Fighter Name Failed", text);
                return;
            }

            if (MyPlayer.Money.Value >= SilverCost.FIGHTER_NAME_CHANGE)
            {
                var request = FighterSetNameRequest.Get(fighter, name);
                text =
                    "'" + fighter.Name + "'" +
                        "\nwill change to" +
                        "\n'" + name + "'" +
                        "\n\nWARNING: FIGHTERS WITH OFFENSIVE NAMES ARE DELETED";
                ShowAcceptDecline(SilverCost.FIGHTER_NAME_CHANGE, "Change Fighter Name", text,
                    "Set Name", "Cancel", request);
            }
            else ShowNotEnoughMoney("Set Fighter Name", SilverCost.FIGHTER_NAME_CHANGE);
        }

        public void DoFighterEnhance(PitFighter fighter, DungeonRelic relic)
        {
            string text;
            if (!MyPlayer.CanEnhanceFighter(fighter, relic, out text))
            {
                ShowPopup("Enhance Fighter Failed", text);
                return;
            }
            
            var cost = relic.Rarity.GetRelicEnhanceCost();
            if (MyPlayer.Money.Value >= cost)
            {
                var msg = GetPopupDescription(fighter);
                var bonus = fighter.Stats.RelicBonus;
                if (bonus == null)
                    msg += "\n\nApply Relic Bonus of " + relic.BonusDescription + "?";
                else msg += "\n\nReplace Relic Bonus with " + relic.BonusDescription + "?" +
                    "\n(Currently " + bonus.BonusDescription + ")";

                var request = FighterEnhanceRequest.Get(fighter, relic);
                ShowAcceptDecline(cost, "Enhance Fighter", msg, request);
            }
            else ShowNotEnoughMoney("Enhance Fighter", cost,
                "Fighter Bonus: " + relic.BonusDescription);
        }

        //Guilds

        public void DoGuildCreate(string name)
        {
            // The name is prepared and validated, then compared case-insensitively with every
            // guild in the local Guilds dictionary, so 'Foo' is refused when 'FOO' is known.
            // Guilds absent from that dictionary are not compared here.
            if (MyPlayer.Guild != null)
            {
                ShowPopup("Create Guild Failed", "You are already in a guild!");
                return;
            }

            name = name.PrepareName(true);

            string text;
            if(!name.IsGuildNameValid(out text))
            {
                ShowPopup("Create Guild Failed", text);
                return;
            }

            if(Guilds.Values.Any(o => o.Name.Equals(name, StringComparison.OrdinalIgnoreCase)))
            {
                ShowPopup("Create Guild Failed", "A guild named '" + name + "' already exists!");
                return;
            }

            // The create request is built with new and has its Name set directly, unlike the Get
            // calls used elsewhere.
            const int cost = SilverCost.CREATE_GUILD;
            if (cost <= MyPlayer.Money.Value)
            {
                var request = new GuildCreateRequest();
                request.Name = name;
                text = "<" + name + ">" + "\nCreate a new guild?";
                ShowAcceptDecline(cost, "Create Guild", text, request);
            }
            else ShowNotEnoughMoney("Create Guild", cost);
        }

        /// <summary>
        /// The kick confirmation shows the member's rank and days since last online.
        /// </summary>
        public void DoGuildKick(PitPlayer player)
        {
            string text;
            if (!MyPlayer.CanGuildAction(player, out text))
            {
                ShowPopup("Kick Failed", text);
                return;
            }

            var request = new GuildKickRequest();
            request.PlayerId = player.Id;

            text =
                "Kick " + player.Name + " from your guild?" +
                "\nRank: " + player.GuildRank +
                "\nLast Online: " + player.Stats.LastOnlineDays + " Day(s)";
            ShowAcceptDecline(0, "Kick Guild Member", text, "Kick", "Cancel", request);
        }

        /// <summary>
        /// Relies on GuildRankType's numeric order, with rank + 1 as the target rank. Promoting to
        /// Leader warns that ownership passes on, and promoting to Commander warns about their
        /// control. Lower ranks get a plain question.
        /// </summary>
        public void DoGuildPromote(PitPlayer player)
        {
            if (player.GuildRank >= GuildRankType.Leader)
            {
                ShowPopup("Promote Failed", player.Name + " is already the highest rank!");
                return;
            }

            string text;
            if (!MyPlayer.CanGuildAction(player, out text))
            {
                ShowPopup("Promote Failed", text);
                return;
            }
            
            var request = new GuildPromoteRequest();
            request.PlayerId = player.Id;

            var newRank = player.GuildRank + 1;
            if(newRank >= GuildRankType.Leader)
            {
                text =
                    "!!!  WARNING  !!!" +
                        "\n\nYou are about to abandon guild ownership!" +
                        "\n\nReally make " + player.Name + " the new Leader?";
                ShowAcceptDecline(0, "Promote Leader", text, "New Leader", "Cancel", request);
                return;
            }

            if(newRank >= GuildRankType.Commander)
            {
                ShowAcceptDecline(0, "Promote Commander", 
                    "!!!  WARNING  !!!" +
                        "\n\nCommanders have full control of the guild!" +
                        "\nThey can cause economic and strategic harm!" +
                        "\nOnly promote trusted friends!", "Promote", "Cancel", request);
                return;
            }
            
            text = "Promote " + player.Name + " to " + newRank + "?";
            ShowAcceptDecline(0, "Promote Guild Member", text, "Promote", "Cancel", request);
        }

        public void DoGuildDemote(PitPlayer player)
        {
            // Recruit is the lowest rank and Leader cannot be demoted. Both are rejected before
            // CanGuildAction runs.
            if (player.GuildRank <= GuildRankType.Recruit)
            {
                ShowPopup("Demote Failed", player.Name + " is already the lowest rank!");
                return;
            }

            if (player.GuildRank >= GuildRankType.Leader)
            {
                ShowPopup("Demote Failed", "Leaders cannot be demoted!" +
                    "\nThey must promote someone else to leader!");
                return;
            }

            string text;
            if (!MyPlayer.CanGuildAction(player, out text))
            {
                ShowPopup("Demote Failed", text);
                return;
            }

            var request = new GuildDemoteRequest();
            request.PlayerId = player.Id;

            // The earlier checks keep the rank above Recruit, so rank - 1 is at least Recruit.
            var newRank = player.GuildRank - 1;
            text = "Demote " + player.Name + " to " + newRank + "?";
            ShowAcceptDecline(0, "Demote Guild Member", text, "Demote", "Cancel", request);
        }

        /// <summary>
        /// Paid from guild money, not the player's. A shortfall shows the guild-money popup with
        /// the guild's balance.
        /// </summary>
        public void DoGuildHallDeploy(DungeonNode publicEntrancePortalNode)
        {
            string text;
            if (!MyPlayer.CanDeployGuildHall(publicEntrancePortalNode, out text))
            {
                ShowPopup("Place Guild Hall Failed", text);
                return;
            }

            var money = MyPlayer.Guild.Money;
            var cost = SilverCost.DEPLOY_GUILD_HALL;
            if (money.Value >= cost)
            {                
                var request = GuildHallDeployRequest.Get(publicEntrancePortalNode);
                text = publicEntrancePortalNode.FullName + "\nPlace your Guild Hall here?" +
                        "\n(Guild Silvers)";
                ShowAcceptDecline(cost, "Place Guild Hall", text, "Deploy", "Cancel", request);
            }
            else ShowNotEnoughGuildMoney("Place Guild Hall", cost, "Could not delpoy the Guild Hall!");
        }

        /// <summary>
        /// Both MOTD texts are prepared and sent without confirmation or cost.
        /// </summary>
        public void DoGuildSetMotd(string publicMotd, string privateMotd)
        {
            string text;
            if (!MyPlayer.CanSetGuildMotd(out text))
            {
                ShowPopup("Set Guild MOTD", text);
                return;
            }
            
            publicMotd = publicMotd.PrepareGuildMotd();
            privateMotd = privateMotd.PrepareGuildMotd();

            var request = GuildSetMotdRequest.Get(publicMotd, privateMotd);

            _net.Send(request);
                }

        /// <summary>
        /// Free, but confirmed with a warning that relics and resources are lost.
        /// </summary>
        public void DoGuildHallRecall()
        {
            string text;
            if (!MyPlayer.CanRecallGuildHall(out text))
            {
                ShowPopup("Recall Guild Hall Failed", text);
                return;
            }

            var request = GuildHallRecallRequest.Get();
            text = "All relics and resources will be destroyed!" +
                    "\nRecall the Guild Hall?";
            ShowAcceptDecline(0, "Recall Guild Hall", text, "Recall", "Cancel", request);
        }

        /// <summary>
        /// Sent directly when CanGuildInvite allows it.
        /// </summary>
        public void DoGuildInvite(PitPlayer player)
        {
            string text;
            if (MyPlayer.CanGuildInvite(player, out text))
            {
                var request = GuildInviteRequest.Get(player);
                _net.Send(request);
            }
            else ShowPopup("Guild Invite Failed", text);
        }

        /// <summary>
        /// Leaving needs confirmation; without a guild a popup is shown instead.
        /// </summary>
        public void DoGuildLeave()
        {
            if (MyPlayer.Guild != null)
            {
                var request = GuildLeaveRequest.Get();
                ShowAcceptDecline(0, "Abandon Guild", "Do you want to abandon your guild?", "Leave", "Cancel", request);
            }
            else ShowPopup("Leave Guild Failed", "You are not in a guild!");
        }

        /// <summary>
        /// Lockdown is paid from the player's own money. The hours use one decimal, so 4 is shown
        /// as '4.0'.
        /// </summary>
        public void DoGuildLockdown()
        {
            string text;
            if (!MyPlayer.CanLockdownGuild(out text))
            {
                ShowPopup("Lockdown Guild Failed", text);
                return;
            }

            var cost = SilverCost.GUILD_LOCKDOWN;
            if (cost <= MyPlayer.Money.Value)
            {
                var request = GuildLockdownRequest.Get();
                 text = "Invaders will be locked out of your Guild Hall!" +
                        "\nLockdown active for " +
                        PitConstants.GUILD_LOCKDOWN_HOURS.ToString("0.0") +
                        " hours every 24 hours";
                ShowAcceptDecline(cost, "Lockdown Guild", text, "Lockdown", "Cancel", request);
            }
            else ShowNotEnoughMoney("Lockdown Guild", cost);
        }

        /// <summary>
        /// Banner changes are paid from the player's own money after CanChangeGuildBanner passes.
        /// </summary>
        public void DoGuildSetBanner(PitGuild guild, GuildBanner banner)
        {
            string text;
            if (!MyPlayer.CanChangeGuildBanner(guild, banner, out text))
            {
                ShowPopup("Change Banner Failed", text);
                return;
            }

            var cost = SilverCost.SET_GUILD_BANNER;
            if (cost <= MyPlayer.Money.Value)
            {
                var request = GuildChangeBannerRequest.Get(guild, banner);
                ShowAcceptDecline(cost, "Change Guild Banner", "Set the new banner?",
                    "Apply", "Cancel", request);
            }
            else ShowNotEnoughMoney("Change Guild Banner", cost);
        }

        /// <summary>
        /// Flips the local flag and then sends the toggle. The request carries no value, so the
        /// flag and the request rely on staying in step.
        /// </summary>
        public void DoGuildToggleSeeInvites()
        {
            MyPlayer.IgnoreGuildInvites = !MyPlayer.IgnoreGuildInvites;
            var request = GuildToggleSeeInvitesRequest.Get();
            _net.Send(request);
        }
        
        /// <summary>
        /// The edit description is computed first so that both the failure and the shortage
        /// messages can include it. The cost depends on node, direction and map and is compared
        /// with the guild's money.
        /// </summary>
        public void DoGuildHallEdit(DungeonNode node, GuildHallEdit edit, Direction dir, Battles.MapType map)
        {
            var desc = edit.GetDescription(dir, map);

            string text;
            if (!MyPlayer.CanEditGuildHall(node, edit, dir, map, out text))
            {
                ShowPopup("Edit Guild Hall Failed", desc + "\n" + text);
                return;
            }

            var cost = edit.GetCost(node, dir, map);
            var guildMoney = MyPlayer.Guild.Money.Value;

            if (cost <= guildMoney)
            {
                var request = GuildHallEditRequest.Get(node, edit, dir, map);
                text = desc + "\n(Guild Silvers)";
                ShowAcceptDecline(cost, "Edit Guild Hall", text, request);
            }
            else ShowNotEnoughGuildMoney("Edit Guild Hall Failed", cost, desc);
        }

        /// <summary>
        /// Non-positive amounts are ignored silently. The amount is checked against the player's
        /// money and confirmed with itself as the cost.
        /// </summary>
        public void DoGuildDeposit(int silvers)
        {
            if (silvers <= 0)
                return;

            var guild = MyPlayer.Guild;
            if(guild == null)
            {
                ShowPopup("Guild Deposit Failed", "You are not in a guild!");
                return;
            }

            if (silvers > MyPlayer.Money.Value)
            {
                ShowNotEnoughMoney("Guild Deposit Failed", silvers);
                return;
            }

            var request = GuildDepositRequest.Get(silvers);
            var msg = "Donate " + silvers.ToString("#,0") + " Silvers to <" + MyPlayer.Guild.Name + ">";
            ShowAcceptDecline(silvers, "Guild Deposit", msg, request);
        }

        //Super

        public void DoSuperSetCaps(PitPlayer player, int fighters, int items)
        {
            // Every superuser action below starts with this check and returns silently for other
            // players.
            if (!MyPlayer.SuperUser)
                return;

            var request = SuperSetCapsRequest.Get(player, fighters, items);
            var text = player.Name + "\n\n" + fighters + " Fighters / " + items + " Items";
            ShowAcceptDecline(0, "Set Caps ", text, request);
        }

        public void DoSuperAddMoney(PitPlayer player, int amount)
        {
            // The amount must be from 1 to PitConstants.SILVERS_MAX_AMT inclusive; out-of-range
            // values return without a popup.
            if (!MyPlayer.SuperUser || amount <= 0 || amount > PitConstants.SILVERS_MAX_AMT)
                return;

            var request = SuperAddMoneyRequest.Get(player, amount);
            var text = amount.ToString("#,0") + "\n\nAdd this money to " + player.Name + "?";
            ShowAcceptDecline(0, "Add Money", text, request);
        }

        public void DoSuperRemoveMoney(PitPlayer player, int amount)
        {
            if (!MyPlayer.SuperUser || amount <= 0 || amount > PitConstants.SILVERS_MAX_AMT)
                return;

            var request = SuperRemoveMoneyRequest.Get(player, amount);
            var text = amount.ToString("#,0") + "\n\nRemove this money from " + player.Name + "?";
            ShowAcceptDecline(0, "Remove Money", text, request);
        }

        /// <summary>
        /// Silence, ban and echo are sent immediately, without confirmation.
        /// </summary>
        public void DoSuperSilence(PitPlayer player)
        {
            if (!MyPlayer.SuperUser)
                return;

            var request = SuperSilenceRequest.Get(player);
            _net.Send(request);
        }

        public void DoSuperBan(PitPlayer player)
        {
            if (!MyPlayer.SuperUser)
                return;

            var request = SuperBanRequest.Get(player);
            _net.Send(request);
        }

        public void DoSuperEcho(PitPlayer player)
        {
            if (!MyPlayer.SuperUser)
                return;

            var request = SuperEchoRequest.Get(player);
            _net.Send(request);
        }

        /// <summary>
        /// PrepareName runs before the superuser check. A title that becomes empty, or one the
        /// player already has, returns silently.
        /// </summary>
        public void DoSuperAddTitle(PitPlayer player, string title)
        {
            title = title.PrepareName(true);

            if (!MyPlayer.SuperUser || string.IsNullOrEmpty(title))
                return;

            if (player.Titles.Contains(title))
                return;

            string text;
            if(!title.IsPlayerTitleValid(out text))
            {
                ShowPopup("Add Title Failed", text);
                return;
            }

            var request = SuperAddTitleRequest.Get(player, title);
            ShowAcceptDecline(0, "Add Title", "'" + title + "'" +
                "\n\nAdd this title to " + player.Name + "?", request);
        }

        /// <summary>
        /// Checked with player.Titles.Contains on the title as given, with no preparation.
        /// </summary>
        public void DoSuperRemoveTitle(PitPlayer player, string title)
        {
            if (!MyPlayer.SuperUser)
                return;

            if (!player.Titles.Contains(title))
            {
                ShowPopup("Remove Title Failed", "Title not found: " + title);
                return;
            }

            var request = SuperRemoveTitleRequest.Get(player, title);
            ShowAcceptDecline(0, "Remove Title", "'" + title + "'" +
                "\n\nRemove this title from " + player.Name + "?", request);
        }

        /// <summary>
        /// Does nothing for a null guild or the current guild. Joining with no current guild is
        /// sent directly; leaving another guild needs confirmation.
        /// </summary>
        public void DoSuperJoinGuild(PitGuild guild)
        {
            if (!MyPlayer.SuperUser || guild == null || MyPlayer.Guild == guild)
                return;

            var request = SuperJoinGuildRequest.Get(guild);

            if (MyPlayer.Guild != null)
            {
                var text =
                    "You will leave " + MyPlayer.Guild.Name +
                    "\nReally join " + guild.Name + "?";
                ShowAcceptDecline(0, "Force Join Guild", text, request);
            }
            else _net.Send(request);
        }

        /// <summary>
        /// The new guild name is prepared and checked with IsGuildNameValid. Unlike DoGuildCreate,
        /// it is not compared with other guild names here.
        /// </summary>
        public void DoSuperSetName(PitGuild guild, string name)
        {
            if (!MyPlayer.SuperUser)
                return;

            name = name.PrepareName(true);
            
            string text;
            if(name.IsGuildNameValid(out text))
            {
                var request = SuperGuildSetNameRequest.Get(guild, name);
                ShowAcceptDecline(0, "Change Guild Name", "'" + guild.Name + "'" +
                    "\nWILL BE CHANGED TO" +
                    "\n'" + name + "'", request);
            }
            else ShowPopup("Change Guild Name Failed", text);            
        }

        public void DoSuperClearMotd(PitGuild guild)
        {
            if (guild == null || !MyPlayer.SuperUser)
                return;

            var request = SuperGuildClearMotdRequest.Get(guild);
            ShowAcceptDecline(0, "Clear Guild MOTD", 
                "Really clear <" + guild.Name + "> MOTD?", request);
        }

        /// <summary>
        /// Item rename follows the guild rename flow, using IsItemNameValid.
        /// </summary>
        public void DoSuperSetName(PitItem item, string name)
        {
            if (!MyPlayer.SuperUser)
                return;
            
            name = name.PrepareName(true);

            string text;
            if(name.IsItemNameValid(out text))
            {
                var request = SuperItemSetNameRequest.Get(item, name);
                ShowAcceptDecline(0, "Change Item Name", "'" + item.Name + "'" +
                    "\nWILL BE CHANGED TO" +
                    "\n'" + name + "'", request);
            }
            else ShowPopup("Change Item Name Failed", text);
        }

        public void DoSuperClone(PitFighter fighter)
        {
            if (!MyPlayer.SuperUser)
                return;

            var request = SuperFighterCloneRequest.Get(fighter);
            _net.Send(request);
        }

        public void DoSuperClone(PitItem item)
        {
            if (!MyPlayer.SuperUser)
                return;

            var request = SuperItemCloneRequest.Get(item);
            _net.Send(request);
        }

        public void DoSuperEnhance(PitFighter fighter, DungeonRelic relic)
        {
            if (!MyPlayer.SuperUser)
                return;

            var request = SuperFighterEnhanceRequest.Get(fighter, relic);
            _net.Send(request);
        }

        public void DoSuperEnhance(EquipmentItem item, DungeonRelic relic)
        {
            if (!MyPlayer.SuperUser)
                return;

            var request = SuperItemEnhanceRequest.Get(item, relic);
            _net.Send(request);
        }

        public void DoSuperMove(PitFighter fighter, string playerName)
        {
            if (!MyPlayer.SuperUser)
                return;

            // Only fighters whose Status is NULL can be moved; otherwise the popup names the
            // current status.
            if (fighter.Status == FighterStatusType.NULL)
            {
                var request = SuperFighterMoveRequest.Get(fighter, playerName);
                _net.Send(request);
            }
            else ShowPopup("Move Fighter Failed", "Fighter is busy! (" + fighter.Status.GetName() + ")");
        }

        public void DoSuperMove(PitItem item, string playerName)
        {
            if (!MyPlayer.SuperUser)
                return;

            // The item must currently sit in a player's inventory (Location.Player not null).
            if(item.Location.Player != null)
            {
                var request = SuperItemMoveRequest.Get(item, playerName);
                _net.Send(request);
            }
            else ShowPopup("Move Item Failed", "Item must be in a player's inventory!");
        }

        public void DoSuperModStat(PitFighter fighter, StatType stat, float value)
        {
            if (!MyPlayer.SuperUser)
                return;

            // Resist stats are refused locally, here and in the equipment overload.
            if(stat.IsResist())
            {
                ShowPopup("Modify Failed", stat.GetName() + " cannot be changed!");
                return;
            }

            var request = SuperFighterModStatRequest.Get(fighter, stat, value);
            _net.Send(request);
        }

        public void DoSuperModType(PitFighter fighter, FighterType type, bool isHardcore)
        {
            if (!MyPlayer.SuperUser)
                return;

            var request = SuperFighterModTypeRequest.Get(fighter, type, isHardcore);
            _net.Send(request);
        }

        public void DoSuperModRace(PitFighter fighter, RaceType race)
        {
            if (!MyPlayer.SuperUser)
                return;

            var request = SuperFighterModRaceRequest.Get(fighter, race);
            _net.Send(request);
        }

        public void DoSuperModLevel(PitFighter fighter, int level)
        {
            if (!MyPlayer.SuperUser)
                return;

            var request = SuperFighterModLevelRequest.Get(fighter, level);
            _net.Send(request);
        }

        //### ITEMS

        public void DoSuperModStat(EquipmentItem item, StatType stat, float value)
        {
            if (!MyPlayer.SuperUser)
                return;

            if (stat.IsResist())
            {
                ShowPopup("Modify Failed", stat.GetName() + " cannot be changed!");
                return;
            }

            var request = SuperItemModStatRequest.Get(item, stat, value);
            _net.Send(request);
        }

        public void DoSuperModRarity(PitItem item, RarityType rarity)
        {
            if (!MyPlayer.SuperUser)
                return;

            var request = SuperItemModRarityRequest.Get(item, rarity);
            _net.Send(request);
        }

        public void DoSuperModRarity(PitFighter fighter, RarityType rarity)
        {
            if (!MyPlayer.SuperUser)
                return;

            var request = SuperFighterModRarityRequest.Get(fighter, rarity);
            _net.Send(request);
        }

        public void DoSuperModLevel(PitItem item, int level)
        {
            if (!MyPlayer.SuperUser)
                return;

            var request = SuperItemModLevelRequest.Get(item, level);
            _net.Send(request);
        }

        public void DoSuperModEnchant(EquipmentItem item, EnchantType enchant)
        {
            if (!MyPlayer.SuperUser)
                return;

            var request = SuperItemModEnchantRequest.Get(item, enchant);
            _net.Send(request);
        }

        /// <summary>
        /// Players may set their own title and superusers anyone's. The title must be one the
        /// player holds and must differ from MyTitle, or nothing is sent.
        /// </summary>
        public void DoSetTitle(PitPlayer player, string title)
        {
            if (MyPlayer != player && !MyPlayer.SuperUser)
                return;
            if (!player.Titles.Contains(title))
                return;
            if (string.Equals (player.MyTitle, title))
                return;

            var request = SetTitleRequest.Get(player, title);
            _net.Send(request);
        }

        public void DoFighterApplyVisualChanges
            (PitFighter fighter, byte hairType, byte hairColor, byte skinColor,
             FighterPortraitPedestal pedestal, byte pose, byte voice, bool hideWeapons,
             byte portraitBackground)
        {
            // Owner or superuser only.
            if (!MyPlayer.SuperUser && fighter.Player != MyPlayer)
                return;

            var request = FighterSetVisualsRequest.Get
                (fighter, skinColor, hairColor, hairType, pedestal, pose, voice, hideWeapons, portraitBackground);

            // Non-hero fighters cost normal players MODIFY_FIGHTER and need confirmation. Heroes,
            // and any fighter when a superuser acts, are sent directly at no cost.
            if (!MyPlayer.SuperUser && fighter.Type != FighterType.Hero)
            {
                if (MyPlayer.Money.Value >= SilverCost.MODIFY_FIGHTER)
                    ShowAcceptDecline(SilverCost.MODIFY_FIGHTER,
                        "Change Fighter", "Apply all visual changes?", request);
                else ShowNotEnoughMoney("Change Fighter", SilverCost.MODIFY_FIGHTER);
            }
            else _net.Send(request);
        }

        /// <summary>
        /// The filter goes through PreparePlayerNameSearch, and an empty result shows a popup. Like
        /// the inspect methods, it uses the _nextQuery slot.
        /// </summary>
        public void DoPlayerSearch(string filter)
        {
            filter = filter.PreparePlayerNameSearch();
            if (string.IsNullOrEmpty(filter))
            {
                ShowPopup("Search Failed", "Invalid Player Name Search");
                return;
            }
            _nextQuery = SearchRequestPlayers.Get(filter);
        }

        /// <summary>
        /// Sent at once; no local state is involved.
        /// </summary>
        public void DoShopEndingSoon()
        {
            _net.Send(AuctionsEndingSoonRequest.Get());
        }

        /// <summary>
        /// Guild-exclusive auctions need a guild. Returns whether the request was sent.
        /// </summary>
        public bool DoShopGuildExclusive()
        {
            if (MyPlayer.Guild == null)
            {
                ShowPopup("Search Failed", "You are not in a guild!");
                return false;
            }
            _net.Send(AuctionsGuildExclusiveRequest.Get());
            return true;
        }

        /// <summary>
        /// Mutates the query: its guild context becomes the current guild id, or int.MinValue
        /// without a guild, before sending.
        /// </summary>
        public void DoShopFighterSearch(FighterAuctionSearchQuery query)
        {
            query.ExclusiveGuildContextId = MyPlayer.Guild == null ? int.MinValue : MyPlayer.Guild.Id;
            _net.Send(SearchRequestFighters.Get(query));
        }

        /// <summary>
        /// Same guild-context setup as DoShopFighterSearch, for item searches.
        /// </summary>
        public void DoShopItemSearch(ItemAuctionSearchQuery query)
        {
            query.ExclusiveGuildContextId = MyPlayer.Guild == null ? int.MinValue : MyPlayer.Guild.Id;
            _net.Send(SearchRequestItems.Get(query));
        }

        #region Pinning

        /// <summary>
        /// A positive PinnedOrder means pinned and 0 means not. Pinning takes the next value from
        /// GetNextPinSortValue and always applies locally. The request is sent only when the item's
        /// id is in the Items dictionary.
        /// </summary>
        public void PinItem(PitItem item)
        {
            if (item == null || item.PinnedOrder > 0)
                return;
            item.PinnedOrder = PitConstants.GetNextPinSortValue();
            if(Items.Contains(item.Id))
                _net.Send(PinItemRequest.Get(item));
        }

        /// <summary>
        /// Same as PinItem, using the Fighters dictionary.
        /// </summary>
        public void PinFighter(PitFighter fighter)
        {
            if (fighter == null || fighter.PinnedOrder > 0)
                return;
            fighter.PinnedOrder = PitConstants.GetNextPinSortValue();
            if(Fighters.Contains(fighter.Id))
                _net.Send(PinFighterRequest.Get(fighter));
        }

        /// <summary>
        /// Resets PinnedOrder to 0, with the same dictionary rule for sending.
        /// </summary>
        public void UnPinItem(PitItem item)
        {
            if (item == null || item.PinnedOrder <= 0)
                return;
            item.PinnedOrder = 0;
            if(Items.Contains(item.Id))
                _net.Send(UnPinItemRequest.Get(item));
        }

        /// <summary>
        /// Fighter counterpart of UnPinItem.
        /// </summary>
        public void UnPinFighter(PitFighter fighter)
        {
            if (fighter == null || fighter.PinnedOrder <= 0)
                return;
            fighter.PinnedOrder = 0;
            if (Fighters.Contains(fighter.Id))
                _net.Send(UnPinFighterRequest.Get(fighter));
        }

        #endregion

        /// <summary>
        /// Two lines: '[Name]', then 'Level N RarityName CategoryDescription'. Many confirmations
        /// begin with this text.
        /// </summary>
        public static string GetPopupDescription(PitItem item)
        {
            return "[" + item.Name + "]\nLevel " + item.Level + " " +
                item.Rarity.GetItemName() + " " + item.GetCategoryDescription();
        }

        /// <summary>
        /// AI fighters (AiType above 0) show level, race and type, and their AiType, without
        /// rarity. Other fighters show rarity before the level. Hardcore fighters get ' (Hardcore)'
        /// after the type name.
        /// </summary>
        public static string GetPopupDescription(PitFighter fighter)
        {
            var kind = fighter.Race.GetName() + " " + fighter.Type.GetName(fighter.Race);
            if (fighter.IsHardcore)
                kind += " (Hardcore)";
            if (fighter.AiType > 0)
                return fighter.Name + "\nLevel " + fighter.Level + " " + kind + " " + fighter.AiType;
            return fighter.Name + "\n" + fighter.Rarity.GetFighterName() + " Level " + fighter.Level + " " + kind;
        }

        //server connection logic

        public IBraratorLogger Logger { get { return _logger; } }

        /// <summary>
        /// The session as ISbNetSession; null until the connection succeeds.
        /// </summary>
        public ISbNetSession Net
        { get { return _net; } }

        public PitPlayer MyPlayer { get; set; }
        /// <summary>
        /// SelectedDungeon and SelectedNode are computed from this on every read, so setting it
        /// changes both.
        /// </summary>
        public PitSquad SelectedSquad { get; set; }
        public PitDungeon SelectedDungeon { get { return SelectedSquad == null ? null : SelectedSquad.MyDungeon; } }
        public DungeonNode SelectedNode { get { return SelectedSquad == null ? null : SelectedSquad.Node; } }
        /// <summary>
        /// Null outside a battle. OnSecond, chat checks and the battle methods read it.
        /// </summary>
        public PitBattle MyBattle { get; set; }
        public DateTime ConquestPrizeTimeUtc { get; set; }
        public int ConquestPrizeGuildSilvers { get; set; }

        public PitClientDictionary<PitFighter> Fighters { get { return _fighters; } }
        public PitClientDictionary<PitPlayer> Players { get { return _players; } }
        public PitClientDictionary<PitItem> Items { get { return _items; } }
        public PitClientDictionary<PitGuild> Guilds { get { return _guilds; } }
        public PitClientDictionary<PitDungeon> Dungeons { get { return _dungeons; } }
        public PitClientDictionary<PitSquad> Squads { get { return _squads; } }
        public PitClientDictionary<PitQuest> Quests { get { return _quests; } }

        /// <summary>
        /// False before login, when MyPlayer is null.
        /// </summary>
        public bool FullLogEvents
        { get { return MyPlayer != null && MyPlayer.Settings.FullLogEvents; } }

        /// <summary>
        /// True only if Disconnect has not run, a session is stored and that session reports itself
        /// connected.
        /// </summary>
        public bool IsConnected
        { get { return !_disconnected && _net != null && _net.IsConnected; } }

        /// <summary>
        /// Throws on a null logger or ui, then starts the TCP connect to ip:port right away. Events
        /// can be queued at once, but network calls need OnConnectionSuccess to have run.
        /// </summary>
        public PitClient(IBraratorLogger logger, IPitConsumer ui, string ip, int port)
        {
            if (logger == null) throw new ArgumentNullException(nameof(logger));
            if (ui == null) throw new ArgumentNullException(nameof(ui));
            _logger = logger;
            _ui = ui;
            
            _logger.I(this, nameof(PitClient), "Creating TcpConnector: " + ip + ":" + port);
            TcpConnector.Connect
                (logger, OnConnectionSuccess, OnConnectionFailed, ip, port, 8000);
        }

        /// <summary>
        /// A failed connect goes through Disconnect, so the UI receives a DisconnectEventArgs with
        /// ConnectionFailed on the next OnUpdate.
        /// </summary>
        void OnConnectionFailed(TcpConnector connector)
        {
            _logger.I(this, nameof(OnConnectionFailed), "Failed to connect...");
            this.Disconnect(SbNetDisconnectReason.ConnectionFailed);
        }

        /// <summary>
        /// Builds the session and polls every 20 ms until it reports connected. Only then is it
        /// stored in _net, so IsConnected cannot turn true before that. The success event is queued
        /// last.
        /// </summary>
        void OnConnectionSuccess(Socket socket, TcpConnector connector)
        {
            _logger.I(this, nameof(OnConnectionSuccess), "Connection Success. Waiting for IV...");
            var net = new ClientSession(_logger, socket, this);
            while (!net.IsConnected)
                Thread.Sleep(20); //need the IV before we can do anything, even log in
            _logger.I(this, nameof(OnConnectionSuccess), "...Got IV");
            _net = net;

            var args = new ConnectionSuccessEventArgs(this);
            FireEvent(args);
        }

        /// <summary>
        /// Acts only on the first call; later calls return at once. Tells the session to disconnect
        /// if there is one, resets PitConstants.ServerId to int.MinValue, and queues a
        /// DisconnectEventArgs with the reason.
        /// </summary>
        public void Disconnect(SbNetDisconnectReason reason)
        {
            if (_disconnected)
                return;//already disconnected

            _disconnected = true;
            if (_net != null)
                _net.Disconnect(reason);
            PitConstants.ServerId = int.MinValue;
            var args = new DisconnectEventArgs(this, reason);
            FireEvent(args);
        }
    }
}
