// Stand-in for the Swift Shadows asset (LostPolygon.SwiftShadows): an empty Behaviour, nothing is drawn.
using UnityEngine;

namespace LostPolygon.SwiftShadows
{
	public class SwiftShadow : MonoBehaviour {}
}
