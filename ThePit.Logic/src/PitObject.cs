/*
 * Base for network-sendable game objects with an id and a name. Setting either raises OnChanged,
 * and changing the id also rebuilds the cached chat link and armory URL that LogIdentity and
 * ToString read.
 */
using NUtility.Shared.Network;
using System;
using ThePit.Logic.Events;

namespace ThePit.Logic
{
    public abstract class PitObject : SbNetSendable
    {
        public int PinnedOrder;

        private int _id;
        public int Id {
            get => _id;
            // Assigning the current value returns early, so with the default id of 0, setting 0
            // leaves the chat link and armory URL null.
            set {
                if (_id == value) {
                    return;
                }
                // int.MinValue serves as the null id.
                if (_id == int.MinValue) {
                    throw new Exception("ID cannot be Int32.MinValue -- This is used as null");
                }
                _id = value;
                _chatLink = ChatLinkHelper.GetLink(this);
                _armoryUrl = ArmoryUrlHelper.GetUrl(this);
                OnChanged();
            }
        }

        private string _name;
        public string Name {
            get => _name;
            set {
                if (_name == value) {
                    return;
                }
                _name = value;
                OnChanged();
            }
        }

        /// <summary>
        /// Name "Orc" gives the chat link followed by "(Orc)".
        /// </summary>
        public string LogIdentity => _chatLink + "(" + _name + ")";

        private string _chatLink;
        public virtual string ChatLink => _chatLink;

        private string _armoryUrl;
        public virtual string ArmoryUrl => _armoryUrl;

        public bool IsLoaded { get; internal set; }

        protected PitObject() { }
        /// <summary>
        /// Id is assigned before Name, so the link helpers run before the name is set.
        /// </summary>
        protected PitObject(int id, string name) {
            Id   = id;
            Name = name;
        }

        public override string ToString() => _chatLink;
    }
}
