// Stand-in for the Google Play billing plugin's SKU description: a type only, as src names it and uses no member.
public class GoogleSkuInfo
{
}
