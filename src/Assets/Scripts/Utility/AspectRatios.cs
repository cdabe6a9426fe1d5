using UnityEngine;

/// <summary>
/// Used to identify the devices aspect ratio.
/// NOTE Add new aspect ratios above Others and update 'RATIOS' const.
/// </summary>
public class AspectRatios : MonoBehaviour
{
	/// <summary>
	/// Ratios are width / height, so portrait screens give values below 1, e.g. 768x1024 = 0.75.
	/// Some listed ratios sit closer than twice this tolerance (3:5 = 0.6 and 10:16 = 0.625), so
	/// one value can match more than one ratio.
	/// </summary>
	private const float RATIO_TOLERANCE = 0.024f;
	//Private const floats for aspect ratios.
	private const float ASPECT_3_BY_4_RATIO = 3f / 4f;
	private const float ASPECT_4_BY_5_RATIO = 4f / 5f;
	private const float ASPECT_9_BY_16_RATIO = 9f / 16f;
	private const float ASPECT_10_BY_16_RATIO = 10f / 16f;
	private const float ASPECT_2_BY_3_RATIO = 2f / 3f;
	private const float ASPECT_3_BY_5_RATIO = 3f / 5f;
	private const float ASPECT_600_BY_1024 = 600f / 1024f;

	//Keep a list of all aspect ratios.
	private static readonly float[] RATIOS = new float[] {ASPECT_3_BY_4_RATIO, ASPECT_4_BY_5_RATIO,
		ASPECT_9_BY_16_RATIO, ASPECT_10_BY_16_RATIO, ASPECT_2_BY_3_RATIO, ASPECT_3_BY_5_RATIO};
	
	
	/// <summary>
	/// Returns with what aspect ratio the current device has.
	/// </summary>
	/// <returns>
	/// Aspect ratio of the device.
	/// </returns>
	public static MPTKAspectRatio GetAspectRatio()
	{
		var current_width = (float)Screen.width;
		var current_height = (float)Screen.height;

		//Avoid divide by 0 exception.
		if(Mathf.Approximately(current_height, 0.0f))
		{
			// A zero height falls back to 240x320, which the exact-resolution check below turns
			// into a_240_x_320.
			Debug.LogError("current_height is 0.0f :(");
			current_width = 240.0f;
			current_height = 320.0f;
		}

		// The exact resolutions are checked before any ratio comparison so they win over a near
		// ratio. For example, 600/1024 = 0.586 is within tolerance of 9:16 (0.5625), and 800/1232
		// = 0.649 is within tolerance of 2:3.
		var calculated_aspect_ratio = current_width / current_height;

		//Check for devices that have unusual resolutions.
		//Tablets..
		if(current_width == 600.0f && current_height == 1024.0f)
		{
			return MPTKAspectRatio.a_600_x_1024;
		}
		if(current_width == 240.0f && current_height == 320.0f)
		{
			return MPTKAspectRatio.a_240_x_320;
		}
		//Phones..
		if(current_width == 800.0f && current_height == 1232.0f)
		{
			return MPTKAspectRatio.a_800_x_1232;
		}
		if(current_width == 720 && current_height == 1184)//NOTE Could be 1280 x 720
		{
			return MPTKAspectRatio.a_600_x_1024;
		}

		//Compare against each listed aspect ratio with a certain amount of tolerance.
		if(Mathf.Abs(calculated_aspect_ratio - ASPECT_3_BY_4_RATIO) < RATIO_TOLERANCE)
		{
			return MPTKAspectRatio.a_3_x_4;
		}
		if (Mathf.Abs(calculated_aspect_ratio - ASPECT_4_BY_5_RATIO) < RATIO_TOLERANCE)
		{
			return MPTKAspectRatio.a_4_x_5;
		}
		if (Mathf.Abs(calculated_aspect_ratio - ASPECT_9_BY_16_RATIO) < RATIO_TOLERANCE)
		{
			return MPTKAspectRatio.a_9_x_16;
		}
		if (Mathf.Abs(calculated_aspect_ratio - ASPECT_10_BY_16_RATIO) < RATIO_TOLERANCE)
		{
			return MPTKAspectRatio.a_10_x_16;
		}
		if (Mathf.Abs(calculated_aspect_ratio - ASPECT_2_BY_3_RATIO) < RATIO_TOLERANCE)
		{
			return MPTKAspectRatio.a_2_x_3;
		}
		if (Mathf.Abs(calculated_aspect_ratio - ASPECT_3_BY_5_RATIO) < RATIO_TOLERANCE)
		{
			return MPTKAspectRatio.a_3_x_5;
		}

		//If we still havent found it.
		return FindNearestAspectRatio(calculated_aspect_ratio);
	}

	/// <summary>
	/// Finds the nearest aspect ratio so that aspect ratios that havent been
	/// caught by individual comparison still get corrected with min error.
    /// NOTE If you are adding a new aspect ratio, add it above AspectOthers and to this function below "found_ratio == ASPECT_3_BY_5_RATIO".
	/// </summary>
	/// <returns>
	/// The nearest aspect ratio.
	/// </returns>
	/// <param name='calculated_aspect_ratio'>
	/// Calculated aspect ratio.
	/// </param>
	private static MPTKAspectRatio FindNearestAspectRatio(float calculated_aspect_ratio)
	{
		// Any real input has an error below float.MaxValue, so the first entry of a non-empty
		// RATIOS always replaces this start value. Strict < keeps the earlier RATIOS entry on a
		// tie.
		float found_ratio = float.MinValue;
		float error = float.MaxValue;
		
		//Iterate through each aspect ratio.
		for(int i = 0; i < RATIOS.Length; ++i)
		{
			var temp_error = Mathf.Abs(calculated_aspect_ratio - RATIOS[i]);
			if(temp_error < error)
			{
				found_ratio = RATIOS[i];
				error = temp_error;
			}
		}
		
		// Exact float equality holds because found_ratio is copied from RATIOS, whose entries are
		// these same constants.
		if (found_ratio == ASPECT_3_BY_4_RATIO)
		{
			return MPTKAspectRatio.a_3_x_4;
		}
		if (found_ratio == ASPECT_4_BY_5_RATIO)
		{
			return MPTKAspectRatio.a_4_x_5;
		}
		if (found_ratio == ASPECT_9_BY_16_RATIO)
		{
			return MPTKAspectRatio.a_9_x_16;
		}
		if (found_ratio == ASPECT_10_BY_16_RATIO)
		{
			return MPTKAspectRatio.a_10_x_16;
		}
		if (found_ratio == ASPECT_2_BY_3_RATIO)
		{
			return MPTKAspectRatio.a_2_x_3;
		}
		if (found_ratio == ASPECT_3_BY_5_RATIO)
		{
			return MPTKAspectRatio.a_3_x_5;
		}
		
		// Reached only when RATIOS is empty or holds a value with no branch above.
		return MPTKAspectRatio.AspectOthers;
	}
}
