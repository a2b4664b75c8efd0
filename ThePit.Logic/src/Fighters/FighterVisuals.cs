/*
 * Holds a fighter's appearance settings and builds the file names and web addresses of its
 * portraits. Every property setter ignores unchanged values and calls OnChanged. OnChanged is
 * overridden to clear six cached name and address strings before notifying the base class. The
 * Get* methods fill those caches lazily: each address is built from the matching file name. The
 * default portrait name also depends on fighter type, race, sex and, for some types, the fighter's
 * armor. OnArmorChanged exists so that an armor swap also clears the cache. Sending works like
 * other sendables: the owning fighter goes first, then a reused SetFighterVisualsCommand.
 */
using NUtility.Shared.Network;
using System;
using System.Collections.Generic;
using ThePit.Logic.Items;
using ThePit.Logic.Network.Commands;

namespace ThePit.Logic.Fighters
{
    public class FighterVisuals : SbNetSendable
    {
        public readonly PitFighter Fighter;

        private RaceType _race;
        private SexType _sex;
        private bool _showHelm;
        private bool _showVanity;
        private byte _skinColor;
        private byte _hairColor;
        private byte _hairType;
        private byte _portraitVersion;
        private FighterPortraitPedestal _pedestal;
        private byte _pose;
        private byte _voice;
        private bool _hideWeapons;
        private byte _portraitBackground;

        private SetFighterVisualsCommand _command;

        /// <summary>
        /// Lazily built caches. Null or empty means "rebuild on next Get*", and ClearPortraitCache
        /// resets all six together.
        /// </summary>
        private string _activePortraitName;
        private string _previousPortraitName;
        private string _defaultPortraitName;
        private string _activePortraitUrl;
        private string _previousPortraitUrl;
        private string _defaultPortraitUrl;

        /// <summary>
        /// A version of 0 means no custom portrait exists, so only the default one can be shown.
        /// </summary>
        public bool HasActivePortrait => _portraitVersion > 0;

        /// <summary>
        /// True from version 2 upward, where version minus one still names an earlier uploaded
        /// portrait.
        /// </summary>
        public bool HasFallbackPortrait => _portraitVersion > 1;

        public RaceType Race
        {
            get => _race;
            set
            {
                if (_race == value)
                    return;
                _race = value;
                OnChanged();
            }
        }

        public SexType Sex
        {
            get => _sex;
            set
            {
                if (_sex == value)
                    return;
                _sex = value;
                OnChanged();
            }
        }

        public bool ShowHelm
        {
            get => _showHelm;
            set
            {
                if (_showHelm == value)
                    return;
                _showHelm = value;
                OnChanged();
            }
        }

        public bool ShowVanity
        {
            get => _showVanity;
            set
            {
                if (_showVanity == value)
                    return;
                _showVanity = value;
                OnChanged();
            }
        }

        public byte SkinColor
        {
            get => _skinColor;
            set
            {
                if (_skinColor == value)
                    return;
                _skinColor = value;
                OnChanged();
            }
        }

        public byte HairColor
        {
            get => _hairColor;
            set
            {
                if (_hairColor == value)
                    return;
                _hairColor = value;
                OnChanged();
            }
        }

        public byte HairType
        {
            get => _hairType;
            set
            {
                if (_hairType == value)
                    return;
                _hairType = value;
                OnChanged();
            }
        }

        public byte PortraitVersion
        {
            get => _portraitVersion;
            // OnChanged runs before GetActivePortraitName, so the cleared cache yields the name
            // for the new version. Example: Id 42 moving to version 3 records "fighter_42_3.jpg".
            // Only non-AI heroes have the name recorded on their player.
            set
            {
                if (_portraitVersion == value)
                    return;
                _portraitVersion = value;
                OnChanged();
                if (HasActivePortrait && Fighter.Type == FighterType.Hero && !Fighter.IsAI)
                    Fighter.Player.LastHeroPortraitFileName = GetActivePortraitName();
            }
        }

        public FighterPortraitPedestal Pedestal
        {
            get => _pedestal;
            set
            {
                if (_pedestal == value)
                    return;
                _pedestal = value;
                OnChanged();
            }
        }

        public byte Pose
        {
            get => _pose;
            set
            {
                if (_pose == value)
                    return;
                _pose = value;
                OnChanged();
            }
        }

        public byte Voice
        {
            get => _voice;
            set
            {
                if (_voice == value)
                    return;
                _voice = value;
                OnChanged();
            }
        }

        public bool HideWeapons
        {
            get => _hideWeapons;
            set
            {
                if (_hideWeapons == value)
                    return;
                _hideWeapons = value;
                OnChanged();
            }
        }

        public byte PortraitBackground
        {
            get => _portraitBackground;
            set
            {
                if (_portraitBackground == value)
                    return;
                _portraitBackground = value;
                OnChanged();
            }
        }

        public FighterVisuals(PitFighter fighter)
        {
            Fighter = fighter;
        }

        /// <summary>
        /// Example: fighter Id 42 at version 3 gives "fighter_42_3.jpg". The result stays cached
        /// until the next OnChanged or OnArmorChanged.
        /// </summary>
        public string GetActivePortraitName()
        {
            if(!string.IsNullOrEmpty(_activePortraitName))
                return _activePortraitName;

            _activePortraitName = "fighter_" + Fighter.Id + "_" + _portraitVersion + ".jpg";
            return _activePortraitName;
        }

        /// <summary>
        /// The previous name is the active version minus one, so Id 42 at version 3 gives
        /// "fighter_42_2.jpg". At version 0 the number becomes -1, so check HasFallbackPortrait
        /// before using it.
        /// </summary>
        public string GetPreviousPortraitName()
        {
            if (!string.IsNullOrEmpty(_previousPortraitName))
                return _previousPortraitName;

            _previousPortraitName = "fighter_" + Fighter.Id + "_" + (_portraitVersion - 1) + ".jpg";
            return _previousPortraitName;
        }

        /// <summary>
        /// Non-AI heroes share one fixed default portrait. Other fighters choose a name from race,
        /// sex, an armor index and a variant in 0..2 taken from the Id.
        /// </summary>
        public string GetDefaultPortraitName()
        {
            if (!string.IsNullOrEmpty(_defaultPortraitName))
                return _defaultPortraitName;

            if (Fighter.Type == FighterType.Hero && !Fighter.IsAI)
            {
                _defaultPortraitName = "portrait_default.jpg";
            }
            else
            {
                // Math.Abs keeps the variant non-negative for negative Ids: Id -7 gives 7 % 3 = 1.
                int variant = Math.Abs(Fighter.Id) % 3;
                int armorId;

                switch(Fighter.Type)
                {
                    // Only types not listed below use the equipped armor. This is why an armor
                    // change must clear the cached name.
                    default:
                        armorId = GetDefaultPortraitArmorId(Fighter.Armor);
                        break;
                    case FighterType.Mage:
                    case FighterType.Healer:
                        armorId = 0;
                        break;
                    case FighterType.Archer:
                    case FighterType.Rogue:
                        armorId = 1;
                        break;
                    case FighterType.Warrior:
                        armorId = 2;
                        break;
                    case FighterType.Paladin:
                        armorId = 3;
                        break;
                }

                // Race and sex are written as their enum names and the whole name is lowercased.
                // Example: a Warrior with Id 10 gets armor index 2 and variant 1, giving
                // "fighter_default_<race>_<sex>_2_1.jpg" in lowercase.
                _defaultPortraitName = "fighter_default_" + _race + "_" + _sex + "_" + armorId + "_" + variant + ".jpg";
                _defaultPortraitName = _defaultPortraitName.ToLower();
            }

            return _defaultPortraitName;
        }

        public string GetActivePortraitUrl()
        {
            if(!string.IsNullOrEmpty(_activePortraitUrl))
                return _activePortraitUrl;

            string fileName = GetActivePortraitName();
            // The address is made from the server id and the active file name, so portraits are
            // grouped per server.
            _activePortraitUrl = "https://www.portraits.example/portraits/" + ThePit.Logic.PitConstants.ServerId + "/" + fileName;
            return _activePortraitUrl;
        }

        public string GetPreviousPortraitUrl()
        {
            if (!string.IsNullOrEmpty(_previousPortraitUrl))
                return _previousPortraitUrl;

            string fileName = GetPreviousPortraitName();
            _previousPortraitUrl = "https://www.portraits.example/portraits/" + ThePit.Logic.PitConstants.ServerId + "/" + fileName;
            return _previousPortraitUrl;
        }

        public string GetDefaultPortraitUrl()
        {
            if (!string.IsNullOrEmpty(_defaultPortraitUrl))
                return _defaultPortraitUrl;

            string fileName = GetDefaultPortraitName();
            // Default portraits sit under one shared path that does not include the server id.
            _defaultPortraitUrl = "https://assets.example/defaultportraits/" + fileName;
            return _defaultPortraitUrl;
        }

        /// <summary>
        /// The owning fighter is sent before this object's command. Nothing is sent after it.
        /// </summary>
        protected override void PreSendTo(ISbServerSession session, HashSet<ISbNetSendable> tested)
        {
            Fighter.SendTo(session, tested);
        }

        protected override void PostSendTo(ISbServerSession session, HashSet<ISbNetSendable> tested)
        {
        }

        protected override ISbNetCommand GetNetCommand()
        {
            if (_command == null)
                _command = new SetFighterVisualsCommand();

            _command.Set(this);
            return _command;
        }

        /// <summary>
        /// Writes the listed fields directly, without calling each setter. A single OnChanged then
        /// clears the portrait cache and notifies once. Voice, HideWeapons and PortraitBackground
        /// are not among the copied fields.
        /// </summary>
        public void CopyFrom(FighterVisuals other)
        {
            _race = other._race;
            _sex = other._sex;
            _showHelm = other._showHelm;
            _showVanity = other._showVanity;
            _skinColor = other._skinColor;
            _hairColor = other._hairColor;
            _hairType = other._hairType;
            _portraitVersion = other._portraitVersion;
            _pedestal = other._pedestal;
            _pose = other._pose;

            OnChanged();
        }

        /// <summary>
        /// Only the default portrait name depends on armor. Clearing here skips the base
        /// notification, since no visual field itself changed.
        /// </summary>
        internal void OnArmorChanged()
        {
            ClearPortraitCache();
        }

        /// <summary>
        /// The cache is cleared before the base notification, so anything reacting to the change
        /// already reads freshly built names.
        /// </summary>
        protected override void OnChanged()
        {
            ClearPortraitCache();

            base.OnChanged();
        }

        private void ClearPortraitCache()
        {
            _activePortraitName = null;
            _previousPortraitName = null;
            _defaultPortraitName = null;
            _activePortraitUrl = null;
            _previousPortraitUrl = null;
            _defaultPortraitUrl = null;
        }

        /// <summary>
        /// Maps armor to a portrait armor index: none or an unlisted type gives 0, Leather 1, Mail
        /// 2 and Plate 3.
        /// </summary>
        private static int GetDefaultPortraitArmorId(ArmorItem armor)
        {
            if (armor == null)
                return 0;

            switch (armor.Type)
            {
                default:
                    return 0;
                case ArmorType.Leather:
                    return 1;
                case ArmorType.Mail:
                    return 2;
                case ArmorType.Plate:
                    return 3;
            }
        }
    }
}
