/*
 * ------------------------------------------
 * 패키지 정보 (CMD004)
 * ------------------------------------------
 */
public class PackageItem
{
	public string	code;
	public string	name;
	public string	type;				// 2: new, 3: 준비 중
	/// <summary>
	/// ShopMenuDetail treats isState 3 as free and hides the ruby price, yet still sends the CMD102
	/// buy request.
	/// </summary>
	public int		isState;			// 3: 무료 (Life)
	public int		isBuy;
	public int		rubyPrice;
	public int		cashPrice;
	public int		sale;				// 할인 %
	public string	iconUrl;
	public string	thumbUrl;
	public string	previewUrl;
	public string	zipUrl;
	public int		zipCompSize;
	public int		zipDeCompSize;
	/// <summary>
	/// ShopMenuDetail counts isUpdate as bought, so Buy only downloads; extraction success clears
	/// it.
	/// </summary>
	public bool		isUpdate;
	public bool		isLock;
}
