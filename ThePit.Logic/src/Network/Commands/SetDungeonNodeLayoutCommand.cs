/*
 * Carries one dungeon node's layout from server to client: its name, its own map and weather,
 * which of its four sides link to a neighbour and each neighbour's map and weather, its portal
 * settings and its checkpoint type. Set copies a server-side node into the fields. Serialize and
 * Deserialize write and read those fields in one fixed order. Execute applies them to the client's
 * copy of the dungeon, creating the dungeon, or the portal's target dungeon, when the client has
 * none yet. It then recomputes the node's client status and marks its linked neighbours as
 * encountered.
 */
using ThePit.Logic.Battles;

namespace ThePit.Logic.Network.Commands
{
    public class SetDungeonNodeLayoutCommand : ServerCommand
    {
        public int DungeonId;
        public byte X;
        public byte Y;
        public string Name;
        //some links may now exist where previously they did not...
        public bool N_Link;
        public bool S_Link;
        public bool E_Link;
        public bool W_Link;
        /// <summary>
        /// Neighbour map type for each side; MapType.NULL whenever that side has no link.
        /// </summary>
        public MapType N_Type;
        public MapType S_Type;
        public MapType E_Type;
        public MapType W_Type;
        /// <summary>
        /// Neighbour weather for each side; MapWeather.NULL whenever that side has no link.
        /// </summary>
        public MapWeather N_Weather;
        public MapWeather S_Weather;
        public MapWeather E_Weather;
        public MapWeather W_Weather;
        /// <summary>
        /// Map and weather of the node itself, as opposed to the per-side neighbour values above.
        /// </summary>
        public MapType Map;
        public MapWeather Weather;

        public Dungeons.DungeonPortalType DefaultPortalType;
        /// <summary>
        /// Dungeon id of the portal target node, or int.MinValue to mean no destination; with that
        /// marker PortalDestinationX and PortalDestinationY are neither written nor read.
        /// </summary>
        public int PortalDestinationDungeonId;
        public byte PortalDestinationX;
        public byte PortalDestinationY;

        public Dungeons.CheckpointType Checkpoint;

        public override byte TypeIdentityByte
        {
            get { return 145; }
        }


        protected override int GetCacheBufferSize()
        {
            // Fixed byte widths plus 4 and the name's character count; for example, a
            // four-character name gives 4+1+1+8+1+12+1+1+4 = 33.
            return
                4 + 1 + 1 + (4 + this.Name.Length) + 1 +
                3 + 3 + 3 + 3 +
                1 + 1 +
                4;
        }
        
        public void Set(Dungeons.DungeonNode value)
        {
            // The inherited Cache is cleared before any field is rewritten from value.
            this.Cache = null;

            this.DungeonId = value.Dungeon.Id;
            this.X = value.X;
            this.Y = value.Y;

            this.Name = value.Name;

            // Each side follows the same rule: a null neighbour gives Link false with NULL type
            // and weather, so Serialize sends only the false flag; a present neighbour has its map
            // and weather copied.
            if (value.N == null)
            {
                this.N_Link = false;
                this.N_Type = MapType.NULL;
                this.N_Weather = MapWeather.NULL;
            }
            else
            {
                this.N_Link = true;
                this.N_Type = value.N.Map;
                this.N_Weather = value.N.Weather;
            }

            if (value.S == null)
            {
                this.S_Link = false;
                this.S_Type = MapType.NULL;
                this.S_Weather = MapWeather.NULL;
            }
            else
            {
                this.S_Link = true;
                this.S_Type = value.S.Map;
                this.S_Weather = value.S.Weather;
            }

            if (value.E == null)
            {
                this.E_Link = false;
                this.E_Type = MapType.NULL;
                this.E_Weather = MapWeather.NULL;
            }
            else
            {
                this.E_Link = true;
                this.E_Type = value.E.Map;
                this.E_Weather = value.E.Weather;
            }

            if (value.W == null)
            {
                this.W_Link = false;
                this.W_Type = MapType.NULL;
                this.W_Weather = MapWeather.NULL;
            }
            else
            {
                this.W_Link = true;
                this.W_Type = value.W.Map;
                this.W_Weather = value.W.Weather;
            }

            this.Map = value.Map;
            this.Weather = value.Weather;

            this.DefaultPortalType = value.DefaultPortalType;

            // With no destination, only the int.MinValue marker is stored; X and Y are not set
            // here, and Serialize skips them for that marker.
            var rawDestNode = value.PortalDestination;
            if (rawDestNode != null)
            {
                this.PortalDestinationDungeonId = rawDestNode.Dungeon.Id;
                this.PortalDestinationX = rawDestNode.X;
                this.PortalDestinationY = rawDestNode.Y;
            }
            else
            {
                this.PortalDestinationDungeonId = int.MinValue;
            }

            this.Checkpoint = value.Checkpoint;
        }

        public override void Serialize(NUtility.Shared.Network.IBinaryBuffer data)
        {
            data.Write(this.DungeonId);
            data.Write(this.X);
            data.Write(this.Y);
            data.Write(this.Name);

            // Each side is a bool flag, followed only when true by type and weather bytes;
            // Deserialize reads the sides in this same N, S, E, W order, so the two must change
            // together.
            if (this.N_Link)
            {
                data.Write(true);
                data.Write((byte)this.N_Type);
                data.Write((byte)this.N_Weather);
            }
            else
            {
                data.Write(false);
            }

            if (this.S_Link)
            {
                data.Write(true);
                data.Write((byte)this.S_Type);
                data.Write((byte)this.S_Weather);
            }
            else
            {
                data.Write(false);
            }

            if (this.E_Link)
            {
                data.Write(true);
                data.Write((byte)this.E_Type);
                data.Write((byte)this.E_Weather);
            }
            else
            {
                data.Write(false);
            }

            if (this.W_Link)
            {
                data.Write(true);
                data.Write((byte)this.W_Type);
                data.Write((byte)this.W_Weather);
            }
            else
            {
                data.Write(false);
            }

            // Enums go out as single bytes and are rebuilt by casting the byte back, so only the
            // low byte of each value makes the trip.
            data.Write((byte)this.Map);
            data.Write((byte)this.Weather);

            data.Write((byte)this.DefaultPortalType);
            // The destination id is always written, so the reader can test it for int.MinValue
            // before deciding whether X and Y follow.
            data.Write(this.PortalDestinationDungeonId);
            if (this.PortalDestinationDungeonId != int.MinValue)
            {
                data.Write(this.PortalDestinationX);
                data.Write(this.PortalDestinationY);
            }

            data.Write((byte)this.Checkpoint);
        }

        public override void Deserialize(NUtility.Shared.Network.IBinaryBuffer data)
        {
            this.DungeonId = data.GetInt();
            this.X = data.GetByte();
            this.Y = data.GetByte();
            this.Name = data.GetString();

            // Absent sides are set to NULL, so no type or weather left by an earlier Deserialize
            // on this object survives.
            this.N_Link = data.GetBool();
            if (this.N_Link)
            {
                this.N_Type = (MapType)data.GetByte();
                this.N_Weather = (MapWeather)data.GetByte();
            }
            else
            {
                this.N_Type = MapType.NULL;
                this.N_Weather = MapWeather.NULL;
            }

            this.S_Link = data.GetBool();
            if (this.S_Link)
            {
                this.S_Type = (MapType)data.GetByte();
                this.S_Weather = (MapWeather)data.GetByte();
            }
            else
            {
                this.S_Type = MapType.NULL;
                this.S_Weather = MapWeather.NULL;
            }

            this.E_Link = data.GetBool();
            if (this.E_Link)
            {
                this.E_Type = (MapType)data.GetByte();
                this.E_Weather = (MapWeather)data.GetByte();
            }
            else
            {
                this.E_Type = MapType.NULL;
                this.E_Weather = MapWeather.NULL;
            }

            this.W_Link = data.GetBool();
            if (this.W_Link)
            {
                this.W_Type = (MapType)data.GetByte();
                this.W_Weather = (MapWeather)data.GetByte();
            }
            else
            {
                this.W_Type = MapType.NULL;
                this.W_Weather = MapWeather.NULL;
            }

            this.Map = (MapType)data.GetByte();
            this.Weather = (MapWeather)data.GetByte();

            this.DefaultPortalType = (Dungeons.DungeonPortalType)data.GetByte();
            this.PortalDestinationDungeonId = data.GetInt();
            if (this.PortalDestinationDungeonId != int.MinValue)
            {
                this.PortalDestinationX = data.GetByte();
                this.PortalDestinationY = data.GetByte();
            }

            this.Checkpoint = (Dungeons.CheckpointType)data.GetByte();
        }

        public int LastLayoutChangeId = int.MinValue;

        public override void Execute(ThePit.Logic.Client.IPitClient client)
        {
            // A layout can arrive for a dungeon the client doesn't know yet; a placeholder
            // PitDungeon carrying only the Id is registered, so later commands for that id find it
            // through client.Dungeons.Get.
            var dungeon = client.Dungeons.Get(this.DungeonId);
            if (dungeon == null)
            {
                dungeon = new Dungeons.PitDungeon(false)
                {
                    Id = this.DungeonId,
                };
                client.Dungeons.Add(dungeon);
            }

            var node = dungeon.GetNode(this.X, this.Y);
            node.Name = this.Name;

            // Connections are set first; the TrySetNode calls below read node.N, S, E and W
            // afterwards, so they see the neighbours as they stand after these calls.
            node.SetIsConnected(Direction.N, this.N_Link);
            node.SetIsConnected(Direction.S, this.S_Link);
            node.SetIsConnected(Direction.E, this.E_Link);
            node.SetIsConnected(Direction.W, this.W_Link);

            // Neighbour values go through TrySetNode, which skips any side whose neighbour is
            // null.
            TrySetNode(node, this.Map, this.Weather);
            TrySetNode(node .N, this.N_Type, this.N_Weather);
            TrySetNode(node .S, this.S_Type, this.S_Weather);
            TrySetNode(node .E, this.E_Type, this.E_Weather);
            TrySetNode(node .W, this.W_Type, this.W_Weather);

            node.DefaultPortalType = this.DefaultPortalType;
            // The target dungeon is found or created as a placeholder, just as the node's own
            // dungeon is above, and the target node is looked up by X and Y inside it.
            if (this.PortalDestinationDungeonId != int.MinValue)
            {
                var dungeonDestination = client.Dungeons.Get(this.PortalDestinationDungeonId);
                if(dungeonDestination == null)
                {
                    dungeonDestination = new Dungeons.PitDungeon(false)
                    {
                        Id = this.PortalDestinationDungeonId,
                    };
                    client.Dungeons.Add(dungeonDestination);
                }
                node.PortalDestination = dungeonDestination.GetNode(this.PortalDestinationX, this.PortalDestinationY);
            }
            else
            {
                node.PortalDestination = null;
            }

            node.Checkpoint = this.Checkpoint;

            // A disabled node shows Encountered if HasExit is true and Unexplored otherwise; any
            // other node that receives its layout becomes Explored.
            if (node.IsDisabled)
            {
                node.Client.Status = node.HasExit ? Dungeons.DungeonNodeStatus.Encountered : Dungeons.DungeonNodeStatus.Unexplored;
            }
            else
            {
                node.Client.Status = Dungeons.DungeonNodeStatus.Explored;
            }

            // Each existing neighbour is then marked as seen, without lowering one that is already
            // Explored.
            TrySetEncountered(node.N);
            TrySetEncountered(node.S);
            TrySetEncountered(node.E);
            TrySetEncountered(node.W);
        }

        /// <summary>
        /// Ignores null; a disabled node gets Encountered or Unexplored by its HasExit, and any
        /// other node becomes Encountered unless it is already Explored.
        /// </summary>
        private static void TrySetEncountered(Dungeons.DungeonNode node)
        {
            if (node == null) return;

            if(node.IsDisabled)
            {
                node.Client.Status = node.HasExit ? Dungeons.DungeonNodeStatus.Encountered : Dungeons.DungeonNodeStatus.Unexplored;
                return;
            }
            if(node.Client.Status != Dungeons.DungeonNodeStatus.Explored)
            {
                node.Client.Status = Dungeons.DungeonNodeStatus.Encountered;
            }
        }

        /// <summary>
        /// Writes map and weather onto the node, doing nothing for a null node, which is how sides
        /// without a neighbour are skipped.
        /// </summary>
        private static void TrySetNode(Dungeons.DungeonNode node, MapType map, MapWeather weather)
        {
            if (node == null) return;

            node.Map = map;
            node.Weather = weather;
        }
    }
}
