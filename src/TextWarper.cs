/*
 * Bends TextMeshPro text along VertexCurve, raising each visible glyph to the curve height at its
 * horizontal place in the rect and tilting it to the curve's slope. Start, OnEnable and
 * SetVertexCurve mark the text dirty and call WarpText, which rebuilds the plain mesh and then
 * edits its vertices in place. OnDisable rebuilds the plain mesh and leaves it unwarped.
 * ExecuteInEditMode runs these calls in the editor too.
 */
using System.Collections;
using TMPro;
using UnityEngine;

[ExecuteInEditMode]
public class TextWarper : MonoBehaviour
{
	/// <summary>
	/// Rises from 0 at the left edge to 1 at the centre and falls back to 0 at the right, so by
	/// default glyphs form an arch whose peak is CurveScale units high.
	/// </summary>
	public AnimationCurve VertexCurve = new AnimationCurve(new Keyframe(0f, 0f, 3.7f, 3.7f), new Keyframe(0.5f, 1f, 0f, 0f), new Keyframe(1f, 0f, -3.7f, -3.7f));

	[SerializeField]
	private float CurveScale = 100f;

	private TMP_Text textComponent_;

	private RectTransform rectTransform_;

	private IEnumerator updateWarpText_;

	private bool isDirty_ = true;

	/// <summary>
	/// Equals 180 divided by pi, turning radians from Mathf.Acos into degrees for Quaternion.Euler.
	/// </summary>
	private const float RAD_TO_DEG = 57.29578f;

	private void Start()
	{
		textComponent_ = this.gameObject.GetComponent<TextMeshProUGUI>();
		rectTransform_ = this.gameObject.GetComponent<RectTransform>();

		isDirty_ = true;
		WarpText();
	}

	public void SetVertexCurve(AnimationCurve curve)
	{
		VertexCurve = curve;

		isDirty_ = true;
		WarpText();
	}

	private void OnEnable()
	{
		isDirty_ = true;
		WarpText();
	}

	private void OnDisable()
	{
		if (this.textComponent_)
		{
			textComponent_.havePropertiesChanged = true;
			textComponent_.ForceMeshUpdate();

			// OnEnable sets the flag again, so re-enabling warps afresh.
			isDirty_ = false;
		}
	}

	/// <summary>
	/// Method to curve text along a Unity animation curve.
	/// </summary>
	private void WarpText()
	{
		if(!this.gameObject.activeInHierarchy)
        {
			// Shouldn't be here if we are not active, something has gone wrong somewhere.
			// This code can crash if this happens.
			return;
        }

		// Check for if an object is moved, always update 'isDirty'. This should apply when the game is
		// running as well as when we are in the editor so that the object updates properly.
		if(transform.hasChanged)
        {
			isDirty_ = true;
        }

		if(!this.isDirty_)
        {
			return;
        }

		if (this.textComponent_ == null)
		{
			return;
		}

		if (this.rectTransform_ == null)
		{
			return;
		}

		// Clamping makes glyphs outside the rect, and the sample just past 1, take the curve's end
		// values.
		VertexCurve.preWrapMode = WrapMode.Clamp;
		VertexCurve.postWrapMode = WrapMode.Clamp;
		// Regenerating the mesh first gives unwarped vertices, so repeated calls do not stack one
		// warp on another.
		textComponent_.havePropertiesChanged = true;
		textComponent_.ForceMeshUpdate();
		TMP_TextInfo textInfo = textComponent_.textInfo;
		int characterCount = textInfo.characterCount;
		if (characterCount == 0)
		{
			this.isDirty_ = false;
			return;
		}
		float rectX_min = this.rectTransform_.rect.xMin;
		float rectX_max = this.rectTransform_.rect.xMax;
		for (int i = 0; i < characterCount; i++)
		{
			if (!textInfo.characterInfo[i].isVisible)
			{
				continue;
			}
			int vertexIndex = textInfo.characterInfo[i].vertexIndex;
			int materialReferenceIndex = textInfo.characterInfo[i].materialReferenceIndex;
			Vector3[] vertices = textInfo.meshInfo[materialReferenceIndex].vertices;
			// Pivot is the glyph's horizontal centre, the mean of vertex 0 and vertex 2 x, on its
			// baseline; shifting the quad to the origin makes the later rotation turn about that
			// point.
			Vector3 vector = new Vector2((vertices[vertexIndex].x + vertices[vertexIndex + 2].x) / 2f, textInfo.characterInfo[i].baseLine);
			vertices[vertexIndex] += -vector;
			vertices[vertexIndex + 1] += -vector;
			vertices[vertexIndex + 2] += -vector;
			vertices[vertexIndex + 3] += -vector;
			// With xMin -100 and xMax 100, a pivot at x 50 gives 0.75.
			float curvePosition = (vector.x - rectX_min) / (rectX_max - rectX_min);
			// A tiny step ahead gives a finite-difference sample for the slope at this point.
			float nextCurvePosition = curvePosition + 0.0001f;
			float curveHeight = VertexCurve.Evaluate(curvePosition) * CurveScale;
			float nextCurveHeight = VertexCurve.Evaluate(nextCurvePosition) * CurveScale;

			Vector3 horizontal = new Vector3(1, 0, 0);
			Vector3 fromCurveSurfaceToGlyph = new Vector3(nextCurvePosition * (rectX_max - rectX_min) + rectX_min, nextCurveHeight) - new Vector3(vector.x, curveHeight);
			// Acos yields an unsigned angle from 0 to 180 degrees between the slope and the x
			// axis.
			var angle = Mathf.Acos(Vector3.Dot(horizontal, fromCurveSurfaceToGlyph.normalized)) * RAD_TO_DEG;
			var crossProduct = Vector3.Cross(horizontal, fromCurveSurfaceToGlyph);
			// A negative cross z means the slope points downward, so 360 minus the angle turns the
			// glyph clockwise by the same amount.
			var angleFromHorizontal = crossProduct.z > 0 ? angle : 360 - angle;

			// Lifts by the curve height and rotates; adding the pivot back afterwards restores the
			// glyph's original horizontal place.
			Matrix4x4 matrix = Matrix4x4.TRS(new Vector3(0f, this.VertexCurve.Evaluate(curvePosition) * CurveScale, 0f), Quaternion.Euler(0f, 0f, angleFromHorizontal), Vector3.one);
			vertices[vertexIndex] = matrix.MultiplyPoint3x4(vertices[vertexIndex]);
			vertices[vertexIndex + 1] = matrix.MultiplyPoint3x4(vertices[vertexIndex + 1]);
			vertices[vertexIndex + 2] = matrix.MultiplyPoint3x4(vertices[vertexIndex + 2]);
			vertices[vertexIndex + 3] = matrix.MultiplyPoint3x4(vertices[vertexIndex + 3]);
			vertices[vertexIndex] += vector;
			vertices[vertexIndex + 1] += vector;
			vertices[vertexIndex + 2] += vector;
			vertices[vertexIndex + 3] += vector;
		}

		// Pushes the edited vertex arrays to the mesh; without it the changes stay only in
		// textInfo.
		textComponent_.UpdateVertexData();

		// Remember our state, now that we have updated the data.
		this.isDirty_ = false;
	}
}
