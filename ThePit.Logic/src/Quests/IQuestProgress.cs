/*
 * Defines one quest's progress record: its id, a completion flag, points, and four further integer
 * counters, all of them settable.
 */
namespace ThePit.Logic.Quests {
    public interface IQuestProgress {
        int QuestId { get; set; }
        bool IsComplete { get; set; }
        int Points { get; set; }
        int Minion { get; set; }
        int Officer { get; set; }
        int Leader { get; set; }
        int Deity { get; set; }
    }
}
