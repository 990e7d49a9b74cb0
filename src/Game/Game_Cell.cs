using UnityEngine;

namespace Game
{
	/// <summary>
	/// Base of the UI cells (Ui_Generic): takes untyped messages, which a cell may override to
	/// handle; the default ignores them.
	/// </summary>
	public class Game_Cell : MonoBehaviour
	{
		public virtual void onMsg(params object[] data)
		{
		}
	}
}
