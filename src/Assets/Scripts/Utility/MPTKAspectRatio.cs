/// <summary>
/// The aspect ratios AspectRatios tells apart. Add new aspect ratios above AspectOthers.
/// </summary>
public enum MPTKAspectRatio
{
	a_3_x_4,
	a_4_x_5,
	a_9_x_16,
	a_10_x_16,
	a_2_x_3,
	a_3_x_5,
	a_600_x_1024,
	a_240_x_320,
	a_800_x_1232,
	AspectOthers
}
