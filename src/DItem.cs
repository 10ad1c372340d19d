using UnityEngine;

/*
 * ------------------------------------------
 * 디자인 아이템 정보
 * 파일 이름: part_avatar_type_stencil_transform_order_x_y_name.png
 * ------------------------------------------
 */
public class DItem
{
	/// <summary>
	/// Folder part of the path, including the trailing "/".
	/// </summary>
	public string		itemPath;						// 폴더 ("/" 로 끝남)
	public string		itemName;						// 파일 이름
	public string		itemPart;						// dress, hair, accessory, background, deco, avatar
	public string		avatarIndex;					// "0", "1", "99" (모두)
	public string		itemType;						// top, skirts, face, hairstyle, frame, text ...
	public string		stencil;						// "1": 스텐실
	public string		can_transform;					// "1": 이동/회전/크기 가능
	public float		orderIndex;						// 99: 맨 위
	public Vector3		pos;
	public Vector3		scale = Vector3.one;
	public Quaternion	rotate = Quaternion.identity;
	public int			posConverted;					// 1: pos 가 작업실 좌표
	public bool			editting;

	//-- text
	public string		text;
	public int			textColor;
	public UIFont		font;

	//-- 스텐실 + 패턴 저장
	public bool			isSavedStencilPattern;
	public string		saved_stencil_path;
	public string		saved_stencil_pattern_path;
	public Vector3		saved_stencil_pattern_pos;
	public Vector3		saved_stencil_pattern_scale = Vector3.one;
	public Quaternion	saved_stencil_pattern_rotate = Quaternion.identity;

	/// <summary>
	/// Splits a path into folder and file name, then fills the fields from the name. With no '/' in
	/// the path, itemPath is empty and itemName is the whole path.
	/// </summary>
	public static DItem CreateItem(string path)
	{
		DItem di = new DItem();
		int slash = path.LastIndexOf('/');
		di.itemPath = path.Substring(0, slash + 1);
		di.itemName = path.Substring(slash + 1);

		// Only the text before the first dot is split. A name without exactly nine '_' fields
		// leaves every parsed field at its default. The ninth field, the name, is not stored.
		string[] token = di.itemName.Split('.')[0].Split('_');
		if (token.Length == 9)
		{
			di.itemPart = token[0];
			di.avatarIndex = token[1];
			di.itemType = token[2];
			di.stencil = token[3];
			di.can_transform = token[4];
			// Non-numeric order or position fields make float.Parse throw, so a malformed
			// nine-field name fails here.
			di.orderIndex = float.Parse(token[5]);
			di.pos = new Vector3(float.Parse(token[6]), float.Parse(token[7]), 0f);
		}
		return di;
	}

	/// <summary>
	/// Shallow copy. Value fields such as pos and rotate are copied, but font is shared with the
	/// source.
	/// </summary>
	public static DItem CreateItem(DItem di)
	{
		return (DItem)di.MemberwiseClone();
	}
}
