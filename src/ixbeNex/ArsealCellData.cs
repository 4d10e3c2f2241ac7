/*
 * Holds a cell's item index and a spare integer, both -1 when unset.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

namespace ixbeNex{
	public class ArsealCellData : MonoBehaviour{
		public int mCllItemIdx=-1;
		public int mUserData=-1;
	}
}
