/*
 * Unity test view: the button builds a container with ios and android entries, converts it with
 * ObjectToPHP and shows the PHP text, which dataStr keeps across OnGUI calls.
 */
using UnityEngine;

namespace  CYDAVIK.Core.V1.Frameworks.Serialization.PHP
{
	public class TestPHPConvertorGui : MonoBehaviour {


		BundledSystemContainerPHP data;
		string dataStr = "no data";

		void OnGUI()
		{
			if(GUI.Button(new Rect(0,0,100,25),"test"))
			{
				data =new BundledSystemContainerPHP();

				ManifestInfo mfinfo = new ManifestInfo();
				ManifestInfo mfinfo2 = new ManifestInfo();

				data.AddToBuildData ("my bundleName", "my jsonFileName","ios","sdpi","NoVariant", mfinfo );
				data.AddToBuildData ("my bundleName", "my jsonFileName","android","sdpi","NoVariant", mfinfo2 );


				// Packages added after AddToBuildData still appear in the output, since each
				// variant holds a reference to the same ManifestInfo object.
				mfinfo.packages.Add(new Core.Bundles.V1B.BundlePackageMetadata());
				mfinfo2.packages.Add(new Core.Bundles.V1B.BundlePackageMetadata());


				
				dataStr = 	ObjectToPHP.CreatePHPCode(data);
			
			}
			
			
			GUI.TextArea(new Rect(0,25, Screen.width, Screen.height-25),dataStr);	
			
		}

	}
}
