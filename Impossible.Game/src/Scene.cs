using UnityEngine;

namespace Impossible.Game
{
	/// <summary>
	/// Base of the game's screen controllers: one per level.
	/// </summary>
	public class Scene : MonoBehaviour
	{
	}
}
