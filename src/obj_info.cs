using UnityEngine;
using System;
using Object = UnityEngine.Object;

/// <summary>
/// Data-only component holding a part's icon, category and name index.
/// </summary>
public class obj_info : MonoBehaviour {
	public Sprite ico;
	public int category;
	public int name_index;//equal to inv lang (0 - hook)
}
