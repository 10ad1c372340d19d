/*
 * ------------------------------------------
 * 상점 아이템 정보 (CMD005)
 * ------------------------------------------
 */
public class ShopItem
{
	/// <summary>
	/// ShopMenuDetail uses code as the CMD102 purchase key and as the prefix of the "_zipsize"
	/// PlayerPrefs key.
	/// </summary>
	public string	code;				// <kind>_<package>_<n>
	public string	name;
	public string	type;				// 1: top, 2: new
	public string	type2;
	public int		isState;			// 3: 무료
	/// <summary>
	/// Only isBuy == 1 counts as bought.
	/// </summary>
	public int		isBuy;
	public int		rubyPrice;
	public int		cashPrice;
	public int		sale;
	public string	iconUrl;
	public string	previewUrl;
	public string	zipUrl;
	public int		zipCompSize;
	public int		zipDeCompSize;
}
