/*
 * Names the quest types, with NULL first as the zero default.
 */
namespace ThePit.Logic.Quests {
    public enum PitQuestType {
        NULL,
        Solo,
        Guild,
        Community,
    }
}
