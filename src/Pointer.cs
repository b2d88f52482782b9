/*
 * Places this object next to a UI target and bobs it toward and away from it. Each Point method
 * asks PointOn for the target's size in world units. It then offsets the object by that size from
 * the target's position, rotates it to face the target, and starts an endless yo-yo tween.
 */
using UnityEngine;
using DG.Tweening;

public class Pointer : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	Vector3 PointOn(Transform target) {
		gameObject.SetActive (true);

		RectTransform rect = target.GetComponent<RectTransform> ();
		RectTransform canvasRect = GameObject.Find ("Canvas").GetComponent<RectTransform>();

		// Scaling by the canvas converts the target's sizeDelta into world units, so 200 wide on a
		// 0.01-scaled canvas gives 2.
		float width = rect.sizeDelta.x * canvasRect.transform.localScale.x;
		float height = rect.sizeDelta.y * canvasRect.transform.localScale.y;

		Vector3 size = new Vector3 (width, height, 0f);

		// Stops the previous looping tween on this transform, so a new one does not stack on top
		// of it.
		DOTween.Kill (transform, false);

		return size;
	}

	public void PointFromTop(Transform target) {

		Vector3 offset = PointOn (target);

		Vector3 pos = target.position + (Vector3.up) * offset.y;
		transform.position = pos;
		transform.rotation = Quaternion.Euler (0f, 0f, 90f);
		transform.DOMove (Vector3.up/2f, 0.3f).SetRelative ().SetLoops (-1, LoopType.Yoyo);
	}

	public void PointFromRight(Transform target) {

		Vector3 offset = PointOn (target);

		Vector3 pos = target.position + (Vector3.right) * offset.x;
		transform.position = pos;
		transform.rotation = Quaternion.Euler (0f, 0f, 0f);
		transform.DOMove (Vector3.right/2f, 0.3f).SetRelative ().SetLoops (-1, LoopType.Yoyo);
	}

	public void PointFromBottom(Transform target) {

		Vector3 offset = PointOn (target);

		Vector3 pos = target.position + (Vector3.down) * offset.y * 1.3f;
		transform.position = pos;
		transform.rotation = Quaternion.Euler (0f, 0f, -90f);
		transform.DOMove (Vector3.down/2f, 0.3f).SetRelative ().SetLoops (-1, LoopType.Yoyo);
	}
}
