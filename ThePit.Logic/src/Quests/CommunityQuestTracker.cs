/*
 * Holds the shared progress on one quest: points, per-tier kill counters and a completion flag,
 * and syncs it to clients as a network sendable. Each setter raises OnChanged only when the value
 * differs; unlike the crafting values, nothing is clamped. The quest id always comes from the
 * owning quest, so it cannot be overwritten through the IQuestProgress interface. Sending first
 * sends the quest, then fills a reused SetQuestCommunityTrackerCommand.
 */
namespace ThePit.Logic.Quests
{
    using System.Collections.Generic;

    using ThePit.Logic.Network.Commands;

    public class CommunityQuestTracker : NUtility.Shared.Network.SbNetSendable, IQuestProgress
    {
        #region Members (7)

        private int _points;
        public int Points
        {
            get { return this._points; }
            set
            {
                // No range check: negative points are stored as given.
                if (this._points == value)
                    return;

                this._points = value;
                this.OnChanged();
            }
        }

        private int _minion;
        public int Minion
        {
            get { return this._minion; }
            set
            {
                // Incrementing Minion from 4 to 5 raises one OnChanged; setting it to 4 again
                // raises none.
                if (this._minion == value)
                    return;

                this._minion = value;
                this.OnChanged();
            }
        }

        private int _officer;
        public int Officer
        {
            get { return this._officer; }
            set
            {
                if (this._officer == value)
                    return;

                this._officer = value;
                this.OnChanged();
            }
        }

        private int _leader;
        public int Leader
        {
            get { return this._leader; }
            set
            {
                if (this._leader == value)
                    return;

                this._leader = value;
                this.OnChanged();
            }
        }

        private int _deity;
        public int Deity
        {
            get { return this._deity; }
            set
            {
                if (this._deity == value)
                    return;

                this._deity = value;
                this.OnChanged();
            }
        }

        private bool _completed;
        public bool IsComplete
        {
            get { return this._completed; }
            set
            {
                // Completion raises OnChanged on both transitions, false to true and true to
                // false.
                if (this._completed == value)
                    return;

                this._completed = value;
                this.OnChanged();
            }
        }

        #endregion Fields

        public readonly PitQuest Quest;

        private SetQuestCommunityTrackerCommand _command = null;

        #region Constructors (1)

        public CommunityQuestTracker(PitQuest quest)
        {
            this.Quest = quest;
        }

        #endregion Constructors

        #region Methods (4)

        #region IQuestProgress Members (1)

        /// <summary>
        /// Read from Quest.Id; the setter discards its value, so CopyFrom and Deserialize leave
        /// this id unchanged for this tracker.
        /// </summary>
        public int QuestId
        {
            get
            {
                return Quest.Id;
            }
            set
            {
                
            }
        }

        #endregion //IQuestProgress Members

        // Protected Methods (3) 

        protected override void PreSendTo(NUtility.Shared.Network.ISbServerSession session, HashSet<NUtility.Shared.Network.ISbNetSendable> tested)
        {
            // The quest is sent to the session before its tracker, sharing the tested set.
            Quest.SendTo(session, tested);
        }
        protected override void PostSendTo(NUtility.Shared.Network.ISbServerSession session, HashSet<NUtility.Shared.Network.ISbNetSendable> tested)
        {

        }
        protected override NUtility.Shared.Network.ISbNetCommand GetNetCommand()
        {
            // The local copy lets the command be created and stored in one step and then reused on
            // later calls.
            SetQuestCommunityTrackerCommand command = this._command;
            if (command == null)
                this._command = command = new SetQuestCommunityTrackerCommand();

            command.Set(this);
            return command;
        }

        #endregion Methods
    }
}
