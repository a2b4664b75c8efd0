/*
 * Models a quest with its type, faction, rarity, level, rewards, target dungeon and expiry, and
 * pushes its state over the network. Most setters raise OnChanged only on a real change. The
 * reward item and target dungeon setters also update the item's location and the dungeon's quest
 * list, so both sides stay in step. Related objects are sent around the quest itself: the reward
 * item and dungeon in PreSendTo, and the community tracker in PostSendTo, for community quests
 * only. The story travels separately through a cached ShowQuestStoryCommand.
 */
using System;
using System.Collections.Generic;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Items;
using ThePit.Logic.Network;
using ThePit.Logic.Network.Commands;
using NUtility;
using NUtility.Shared.Network;

namespace ThePit.Logic.Quests
{
	public class PitQuest : PitObject
	{
		public readonly CommunityQuestTracker CommunityTracker;

		private PitQuestType _questType;
		private DireFaction _faction;
		private RarityType _rarity;
		private DateTime _expireTimeUtc;
		private PitItem _rewardItem;
		private int _silversReward;
		private int _requiredPoints;
		private string _story;
		private PitDungeon _targetDungeon;

		private CreateQuestCommand _command;
		private ShowQuestStoryCommand _storyCommand;
		private int _level;

		public string Category
		{
			// Derived from rarity and id, so it changes whenever either of them does.
			get { return GetCategory(this.Rarity, this.Id); }
		}

		public int QuestCreditMinLevel
		{
			get
			{
				// The credit range spans three levels on either side, floored at 1: level 5 gives
				// 2 to 8, and level 2 gives 1 to 5.
				if (this.Level > 3)
				{
					return this.Level - 3;
				}
				return 1;
			}
		}

		public int QuestCreditMaxLevel
		{
			get
			{
				return this.Level + 3;
			}
		}

		public bool IsExpired
		{
			get { return DateTime.UtcNow >= _expireTimeUtc; }
		}

		public PitQuestType QuestType
		{
			get { return _questType; }
			set
			{
				if (_questType == value)
				{
					return;
				}

				_questType = value;
				this.OnChanged();
			}
		}

		public RarityType Rarity
		{
			get { return _rarity; }
			set
			{
				if (_rarity == value)
				{
					return;
				}

				_rarity = value;
				this.OnChanged();
			}
		}

		public DireFaction Faction
		{
			get
			{
				return _faction;
			}
			set
			{
				if (_faction == value)
				{
					return;
				}
				_faction = value;
				this.OnChanged();
			}
		}

		public int Level
		{
			get
			{
				return _level;
			}
			set
			{
				if (_level == value)
				{
					return;
				}
				_level = value;
				this.OnChanged();
			}
		}

		public float ExpireTimeDays
		{
			get
			{
				DateTime now = DateTime.UtcNow;
				// The remaining time is clamped to 0 once the expiry has passed; the three Expire
				// properties differ only in their unit.
				return now >= _expireTimeUtc ? 0f : (float)(_expireTimeUtc - now).TotalDays;
			}
		}

		public float ExpireTimeSeconds
		{
			get
			{
				DateTime now = DateTime.UtcNow;
				return now >= _expireTimeUtc ? 0f : (float)(_expireTimeUtc - now).TotalSeconds;
			}
		}

		public float ExpireTimeHours
		{
			get
			{
				DateTime now = DateTime.UtcNow;
				return now >= _expireTimeUtc ? 0f : (float)(_expireTimeUtc - now).TotalHours;
			}
		}

		public DateTime ExpireTimeUtc
		{
			get { return _expireTimeUtc; }
			set
			{
				if (_expireTimeUtc == value)
				{
					return;
				}

				_expireTimeUtc = value;
				this.OnChanged();
			}
		}

		public PitItem RewardItem
		{
			get { return _rewardItem; }
			set
			{
				if (_rewardItem == value)
				{
					return;
				}

				PitItem old = _rewardItem;

				_rewardItem = value;

				// The old item is detached only if it still points at this quest, so an item that
				// has already moved elsewhere keeps its new location.
				if (old != null)
				{
					if (old.Location.Quest == this)
					{
						old.Location.Remove();
					}
				}

				if (_rewardItem != null)
				{
					// Setting null clears the reward without placing anything.
					_rewardItem.Location.Set(this);
				}

				this.OnChanged();
			}
		}

		public int SilversReward
		{
			get { return _silversReward; }
			set
			{
				if (_silversReward == value)
				{
					return;
				}

				_silversReward = value;
				this.OnChanged();
			}
		}

		public int RequiredPoints
		{
			get { return _requiredPoints; }
			set
			{				
				if (_requiredPoints == value)
				{
					return;
				}

				_requiredPoints = value;
				this.OnChanged();
			}
		}

		public PitDungeon TargetDungeon
		{
			get { return _targetDungeon; }
			set
			{
				if (_targetDungeon == value)
				{
					return;
				}

				PitDungeon old = _targetDungeon;
				_targetDungeon = value;

				if (old != null)
				{
					// Keeps the dungeons' AllQuests lists in step: the quest leaves the old
					// dungeon's list and joins the new one's.
					old.AllQuests.Remove(this);
				}

				if (_targetDungeon != null)
				{
					_targetDungeon.AllQuests.Add(this);
				}

				this.OnChanged();
			}
		}

		public string Story
		{
			get { return _story; }
			set
			{
				if (_story == value)
				{
					return;
				}

				_story = value;
				// Dropping the cached story command makes the next GetStoryCommand rebuild it with
				// the new text; unlike the other setters, this one does not raise OnChanged.
				_storyCommand = null;
			}
		}

		public PitQuest()
		{
			this.CommunityTracker = new CommunityQuestTracker(this);
		}

		public bool HasRequirements(IQuestProgress progress)
		{
			return progress.HasRequirements(this);
		}

		protected override void PreSendTo(ISbServerSession session, HashSet<ISbNetSendable> tested)
		{
			// The reward item must be set before sending, because it is sent without a null check.
			_rewardItem.SendTo(session, tested);

			if (_targetDungeon != null)
			{
				_targetDungeon.SendTo(session, tested);
			}
		}

		protected override void PostSendTo(ISbServerSession session, HashSet<ISbNetSendable> tested)
		{
			if (this.QuestType == PitQuestType.Community)
			{
				// Only community quests send their tracker.
				this.CommunityTracker.SendTo(session, tested);
			}
		}

		protected override ISbNetCommand GetNetCommand()
		{
			if (null == _command)
			{
				_command = new CreateQuestCommand();
			}
			
			_command.Set(this);
			return _command;
		}

		public ShowQuestStoryCommand GetStoryCommand()
		{
			ShowQuestStoryCommand cmd = _storyCommand;

			if (null == cmd)
			{
				// The quest id and story are captured here and kept until Story changes.
				cmd = _storyCommand = new ShowQuestStoryCommand()
				{
					QuestId = this.Id,
					Story = _story
				};
			}

			return cmd;
		}

		public static string GetCategory(RarityType rarity, int id)
		{
			switch (rarity)
			{
				case RarityType.R1:
				case RarityType.R2:
				default:			
					// Picks one of three names by id modulo 3, and R1, R2 and any other unlisted
					// rarity share this set. A negative id gives a negative remainder and falls to
					// the default name, "Brawl" here.
					switch (id % 3)
					{
						default: return "Brawl";
						case 1: return "Skirmish";
						case 2: return "Attack";
					}

				case RarityType.R3:
					// For example, R3 with id 7 gives 7 % 3 = 1, which selects "Assault".
					switch (id % 3)
					{
						default: return "Clash";
						case 1: return "Assault";
						case 2: return "Raid";
					}

				case RarityType.R4:
					switch (id % 3)
					{
						default: return "War";
						case 1: return "Crusade";
						case 2: return "Campaign";
					}

				case RarityType.R5:
					switch (id % 3)
					{
						default: return "Massacre";
						case 1: return "Bloodbath";
						case 2: return "Slaughter";
					}
			}
		}
	}
}
