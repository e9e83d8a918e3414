/*
 * Declares an empty MonoBehaviour with no fields or methods of its own.
 */
using UnityEngine;

namespace PrilaVo.PrilaVoAnimator
{
	public class ComicsPage : MonoBehaviour {

	}
}
