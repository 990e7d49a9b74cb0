/*
 * Exposes a cake part's root object and cherry transforms; Awake throws if the root is not
 * assigned.
 */
using UnityEngine;

namespace Game
{
	public class Game_ObjCakePart : MonoBehaviour
	{
		[SerializeField] GameObject		_rootObj;
		[SerializeField] Transform[]	_cherryList;
		
		void Awake()
		{
			if (_rootObj == null)
			{
				throw new UnityException("should set root");
			}
		}

		public GameObject rRootObj
		{
			get
			{
				return _rootObj;
			}
		}

		public Transform[] rCherryList
		{
			get
			{
				return _cherryList;
			}
		}
	}

}
