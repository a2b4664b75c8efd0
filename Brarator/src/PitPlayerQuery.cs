using System.Collections.Generic;
using ThePit.Logic.Players;

/// <summary>
/// The players a PlayerListPanel lists. It is run on every refresh, so the list follows the
/// client's data.
/// </summary>
public delegate IEnumerable<PitPlayer> PitPlayerQuery();
