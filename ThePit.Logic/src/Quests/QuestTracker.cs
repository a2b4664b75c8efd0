using System;
using System.Collections.Generic;
using System.Linq;
using NUtility.Shared.Network;

namespace ThePit.Logic.Quests
{
    /// <summary>
    /// A collection of requirements for an entity. (Such as a player or guild)
    /// </summary>
    public abstract class QuestTracker : SbNetSendable
    {
        /// <summary>
        /// All quest progress data.
        /// </summary>
        public IEnumerable<QuestProgress> Values
        {
            get
            {
                // The returned view is of the dictionary current at the time of the call; Remove
                // and GetOrCreate swap in a new dictionary rather than editing this one.
                return _byQuestId.Values;
            }

            set
            {
                // Duplicate QuestIds make ToDictionary throw before the field is replaced, so the
                // tracker keeps its old contents and no change is sent.
                _byQuestId = value.ToDictionary(o => o.QuestId);
                OnChanged();
            }
        }

        /// <summary>
        /// Treated as copy-on-write: adds and removals build a new dictionary and swap the
        /// reference, so a Values view taken earlier is never changed by them.
        /// </summary>
        private Dictionary<int, QuestProgress> _byQuestId = new Dictionary<int, QuestProgress>();

        /// <summary>
        /// Sets progress to completed. (Needed for special quests)
        /// </summary>
        /// <param name="quest"></param>
        public void Complete(PitQuest quest)
        {
            QuestProgress completion = GetOrCreate(quest.Id);
            // Returning before OnChanged means completing an already completed quest sends nothing
            // to sessions.
            if (completion.IsComplete) return;
            completion.IsComplete = true;
            OnChanged();
        }

        /// <summary>
        /// Checks is quest is completed.
        /// </summary>
        /// <param name="quest"></param>
        /// <returns></returns>
        public bool IsComplete(PitQuest quest)
        {
            if (quest == null) throw new ArgumentNullException("quest");
            return IsComplete(quest.Id);
        }

        /// <summary>
        /// Checks is quest is completed.
        /// </summary>
        /// <param name="questId"></param>
        /// <returns></returns>
        public bool IsComplete(int questId)
        {
            QuestProgress completion;
            // A quest with no entry counts as not complete rather than throwing.
            return _byQuestId.TryGetValue(questId, out completion) && completion.IsComplete;
        }

        /// <summary>
        /// Checks if quest is in tracker
        /// </summary>
        /// <param name="quest"></param>
        /// <returns></returns>
        public bool Contains(PitQuest quest)
        {
            if (quest == null) throw new ArgumentNullException("quest");
            return Contains(quest.Id);
        }

        /// <summary>
        /// Checks if quest is in tracker
        /// </summary>
        /// <param name="questId"></param>
        /// <returns></returns>
        public bool Contains(int questId)
        {
            return _byQuestId.ContainsKey(questId);
        }

        /// <summary>
        /// Checks if quest requirements are exceeded.
        /// </summary>
        /// <param name="quest"></param>
        /// <returns></returns>
        public bool HasRequirements(PitQuest quest)
        {
            if (quest == null) throw new ArgumentNullException("quest");
            QuestProgress completion;
            // No entry means no progress, so requirements are never met for an untracked quest.
            return _byQuestId.TryGetValue(quest.Id, out completion) && completion.HasRequirements(quest);
        }

        /// <summary>
        /// Gets data for quest
        /// </summary>
        /// <param name="quest"></param>
        /// <returns></returns>
        public QuestProgress Get(PitQuest quest)
        {
            if (quest == null) throw new ArgumentNullException("quest");
            return Get(quest.Id);
        }

        /// <summary>
        /// Gets data for quest
        /// </summary>
        /// <param name="questId"></param>
        /// <returns></returns>
        public QuestProgress Get(int questId)
        {
            QuestProgress completion;
            _byQuestId.TryGetValue(questId, out completion);
            // Returns null when the quest has no entry; nothing is created here.
            return completion;
        }

        /// <summary>
        /// Removes quest from tracker
        /// </summary>
        /// <param name="quest"></param>
        /// <returns></returns>
        public bool Remove(PitQuest quest)
        {
            if (quest == null) throw new ArgumentNullException("quest");
            return Remove(quest.Id);
        }

        /// <summary>
        /// Removes quest from tracker
        /// </summary>
        /// <param name="questId"></param>
        /// <returns></returns>
        public bool Remove(int questId)
        {
            // An absent id returns false without copying or sending a change.
            if (!_byQuestId.ContainsKey(questId)) return false;

            // Removing from a copy leaves any Values enumeration taken before this call
            // unaffected.
            var copy = new Dictionary<int, QuestProgress>(_byQuestId);
            copy.Remove(questId);
            _byQuestId = copy;

            OnChanged();
            return true;
        }

        /// <summary>
        /// Checks if quest can be incremented.
        /// </summary>
        /// <param name="quest"></param>
        /// <returns></returns>
        public bool CanIncrement(PitQuest quest)
        {
            QuestProgress completion;
            // An untracked quest can always be incremented, since there is no progress yet to have
            // reached its goal. Unlike the other PitQuest overloads, a null quest is not checked
            // here.
            return !_byQuestId.TryGetValue(quest.Id, out completion) || completion.CanIncrement(quest);
        }

        /// <summary>
        /// Increments quest progress. Doesn't do anything if the goal is already reached.
        /// </summary>
        /// <param name="quest"></param>
        /// <param name="aiType"></param>
        /// <returns></returns>
        public int Increment(PitQuest quest, FighterAiType aiType)
        {
            if (quest == null) throw new ArgumentNullException("quest");

            QuestProgress completion = GetOrCreate(quest.Id);
            int result = completion.Increment(quest, aiType);

            // A change is sent even when the increment had no effect, such as when the goal was
            // already reached.
            OnChanged();
            return result;
        }

        /// <summary>
        /// Creates the entry on first use, so Complete and Increment work for quests not yet
        /// tracked. Creating an entry sends no change by itself; the callers do that.
        /// </summary>
        private QuestProgress GetOrCreate(int questId)
        {
            QuestProgress existing;
            if (_byQuestId.TryGetValue(questId, out existing)) return existing;

            existing = new QuestProgress
            {
                QuestId = questId
            };

            // A new dictionary is built with the entry added, keeping the copy-on-write rule used
            // by Remove.
            _byQuestId = new Dictionary<int, QuestProgress>(_byQuestId)
            {
                { questId, existing }
            };

            return existing;
        }
    }
}
