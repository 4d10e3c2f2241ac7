/*
 * Component holding one item index field that starts at -1.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ixbeNex
{
    public class AchiveCellData : MonoBehaviour
    {

        public int mCllItemIdx = -1;
    }
}
