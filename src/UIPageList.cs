/*
 * Declares a component with no behaviour, holding only the BoardType enum.
 */
using UnityEngine;

public class UIPageList : MonoBehaviour {

	public enum BoardType { Global, Friends, Top }
}
