// Stand-in for Rewired's input: the host says which buttons are held and which went down this frame.
using System.Collections.Generic;

namespace Rewired
{
	public static class ReInput
	{
		public static bool isReady { get { return true; } }
		public static readonly PlayerHelper players = new PlayerHelper();

		public class PlayerHelper
		{
			readonly Dictionary<int, Player> byId = new Dictionary<int, Player>();

			public Player GetPlayer(int playerId)
			{
				if (!byId.ContainsKey(playerId)) byId[playerId] = new Player();
				return byId[playerId];
			}
		}
	}

	public class Player
	{
		public readonly HashSet<string> held = new HashSet<string>();
		public readonly HashSet<string> pressed = new HashSet<string>();

		public bool GetButton(string actionName) { return held.Contains(actionName) || pressed.Contains(actionName); }
		public bool GetButtonDown(string actionName) { return pressed.Contains(actionName); }
	}
}
