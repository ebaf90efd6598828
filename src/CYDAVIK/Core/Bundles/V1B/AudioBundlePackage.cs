/*
 * Audio-content package type that adds nothing to BundlePackage.
 */
using UnityEngine;

namespace CYDAVIK.Core.Bundles.V1B
{
	public class AudioBundlePackage : BundlePackage 
	{


	}
}
