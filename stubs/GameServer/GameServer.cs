// Stand-in for the maker's game server (not the real one): keeps users, packages, shop items, banners
// and favourites in memory and answers the game's commands (POST /CMDnnn?user_code=N) on 127.0.0.1,
// and serves blank PNGs for the image URLs its answers name (GET /img/<name>.png) and the package and shop item
// zips (GET /pkg/<code>.zip), made from the app's placeholder package data (apk/assets).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;

public class GameServer
{
	class User
	{
		public int Code;
		public string Account, Nick, Comment = "", Face = "";
		public int Ruby, Gift, AdReward;
		public DateTime LastDay;
		public HashSet<string> Bought = new HashSet<string>();
		public List<int> Favourites = new List<int>();
	}

	class Goods
	{
		public string Code, Name, Type, Type2 = "0";
		public int Status = 1, Ruby, Price, Sale, ZipSize;
	}

	const int WELCOME_GIFT = 1000, ATTEND_REWARD = 10, MY_PATTERN_PRICE = 5;

	readonly TcpListener listener;
	readonly string lang;
	readonly object gate = new object();
	readonly List<User> users = new List<User>();
	readonly List<Goods> packages = new List<Goods>();
	readonly List<Goods> items = new List<Goods>();
	readonly string[] banners = { "dress_princess_1", "accessory_school_1" };
	readonly Dictionary<string, Func<User, JsonElement, object>> commands;
	readonly Dictionary<string, byte[]> images = new Dictionary<string, byte[]>();
	// a shop item's kind -> the folder of its package where the Designer lists it
	readonly Dictionary<string, string> itemFolders = new Dictionary<string, string> { { "dress", "dress/dress/" }, { "hair", "hair/hairstyle/" }, { "accessory", "accessory/bagshoes/" }, { "deco", "deco/sticker/" } };

	public string DefaultPackage { get; private set; }
	public string BaseUrl { get { return "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port; } }

	// lang: kor|eng|jpn|chn_gan; the free default package is "wedding" (kor) or "wedding_<lang>", the folder the game installs it to.
	public GameServer(int port, string lang = "kor")
	{
		listener = new TcpListener(IPAddress.Loopback, port);
		this.lang = lang;
		DefaultPackage = lang == "kor" ? "wedding" : "wedding_" + lang;
		packages.Add(new Goods { Code = DefaultPackage, Name = "Wedding", Type = "1", Status = 3, ZipSize = 41230 });
		packages.Add(new Goods { Code = "princess", Name = "Princess", Type = "2", Ruby = 300, Price = 3300, ZipSize = 52811 });
		packages.Add(new Goods { Code = "school", Name = "School Look", Type = "1", Ruby = 1500, Price = 11000, Sale = 20, ZipSize = 60420 });
		packages.Add(new Goods { Code = "fairy", Name = "Fairy Tale", Type = "3", Ruby = 500, Price = 5500, ZipSize = 48007 });
		items.Add(new Goods { Code = "dress_wedding_1", Name = "Lace Veil Dress", Type = "1", Ruby = 30, Price = 1100, ZipSize = 4210 });
		items.Add(new Goods { Code = "dress_princess_1", Name = "Ball Gown", Type = "1", Type2 = "2", Ruby = 80, Price = 2200, ZipSize = 5120 });
		items.Add(new Goods { Code = "hair_princess_1", Name = "Tiara Curls", Type = "2", Ruby = 50, Price = 1100, ZipSize = 3980 });
		items.Add(new Goods { Code = "accessory_school_1", Name = "Ribbon Bag", Type = "2", Type2 = "1", Ruby = 40, Price = 1100, Sale = 10, ZipSize = 2870 });
		items.Add(new Goods { Code = "deco_school_1", Name = "Star Stickers", Type = "1", Ruby = 20, Price = 1100, ZipSize = 1950 });
		items.Add(new Goods { Code = "hair_wedding_1", Name = "Flower Crown", Type = "2", Status = 3, ZipSize = 2240 });
		string[,] designers = { { "Mina", "I love wedding dresses!" }, { "Jisoo", "Pink is my colour" }, { "Yuna", "" } };
		for (int i = 0; i < designers.GetLength(0); i++)
		{
			User u = AddUser(HashedEmail("designer" + (i + 1) + "@example.com"), designers[i, 0]);
			u.Comment = designers[i, 1];
			u.Face = "face_" + u.Code;
			u.LastDay = DateTime.Today.AddDays(-1);	// came yesterday: today's first login earns the attendance reward
		}
		commands = new Dictionary<string, Func<User, JsonElement, object>>
		{
			{ "CMD001", Login },
			{ "CMD004", (u, b) => packages.Select(p => new { code = p.Code, name = p.Name, type = p.Type, status = p.Status, is_buy = Owns(u, p.Code), ruby = p.Ruby, price = p.Price, sale = p.Sale,
				icon_url = Img("icon_" + p.Code), thumb_url = Img("thumb_" + p.Code), sshot_url = Img("sshot_" + p.Code), package_url = BaseUrl + "/pkg/" + p.Code + ".zip", zip_size = p.ZipSize, uncompress_size = p.ZipSize * 2 }).ToList() },
			{ "CMD005", (u, b) => items.Select(s => new { code = s.Code, name = s.Name, type = s.Type, type2 = s.Type2, status = s.Status, is_buy = Owns(u, s.Code), ruby = s.Ruby, price = s.Price, sale = s.Sale,
				icon_url = Img("icon_" + s.Code), sshot_url = Img("sshot_" + s.Code), item_url = BaseUrl + "/pkg/" + s.Code + ".zip", zip_size = s.ZipSize, uncompress_size = s.ZipSize * 2 }).ToList() },
			{ "CMD007", (u, b) => banners.Select((code, i) => new { item_code = code, banner_url = Img("banner_" + (i + 1)) }).ToList() },
			{ "CMD012", (u, b) => u == null ? null : new { result = int.TryParse(Field(b, "user_code"), out int code) && u.Favourites.Remove(code) ? 1 : 0 } },
			{ "CMD013", (u, b) => u == null ? null : u.Favourites.Select(code => users[code - 1]).Select(f => new { user_code = f.Code, face_url = f.Face == "" ? "" : Img(f.Face), nick_name = f.Nick, comment = f.Comment, friendly = Friendly(f) }).ToList() },
			{ "CMD014", AdReward },
			{ "CMD102", Buy },
			{ "CMD105", (u, b) => u == null ? null : new { result = Pay(u, MY_PATTERN_PRICE) ? 1 : 0, ruby = u.Ruby } },
		};
	}

	public void Start()
	{
		listener.Start();
		new Thread(() =>
		{
			try
			{
				while (true)
				{
					TcpClient client = listener.AcceptTcpClient();
					ThreadPool.QueueUserWorkItem(_ => Serve(client));
				}
			}
			catch (SocketException) { }
			catch (ObjectDisposedException) { }
		}) { IsBackground = true }.Start();
	}

	public void Stop()
	{
		listener.Stop();
	}

	User AddUser(string account, string nick)
	{
		User u = new User { Code = users.Count + 1, Account = account, Nick = nick, LastDay = DateTime.Today };
		users.Add(u);
		return u;
	}

	object Login(User unused, JsonElement body)
	{
		string account = Field(body, "account");
		User u = users.Find(x => x.Account == account);
		int attend = 0;
		if (u == null)
		{
			u = AddUser(account, "Designer" + (users.Count + 1));
			u.Gift = WELCOME_GIFT;
			u.Favourites.AddRange(new[] { 1, 2, 3 });
		}
		else if (u.LastDay < DateTime.Today)
		{
			attend = ATTEND_REWARD;
		}
		u.LastDay = DateTime.Today;
		int gift = u.Gift;
		u.Gift = 0;
		u.Ruby += gift + attend;
		return new { user_code = u.Code, nick_name = u.Nick, ruby = u.Ruby, comment = u.Comment, friendly = Friendly(u), face_url = u.Face == "" ? "" : Img(u.Face),
			gift, attend_reward = attend, is_update = false, package_url = BaseUrl + "/pkg/" + DefaultPackage + ".zip" };
	}

	// A package or a shop item, paid from the user's ruby unless free or already bought.
	object Buy(User u, JsonElement body)
	{
		Goods p = packages.Find(x => x.Code == Field(body, "code")) ?? items.Find(x => x.Code == Field(body, "code"));
		if (u == null || p == null || p.Type == "3") return null;
		bool ok = u.Bought.Contains(p.Code) || p.Status == 3 || Pay(u, p.Ruby);
		if (ok) u.Bought.Add(p.Code);
		return new { result = ok ? 1 : 0, ruby = u.Ruby };
	}

	// The ruby the ad network reported for the user's offer-wall ads (no ad network here: only a test sets it).
	public void RewardAd(int userCode, int ruby)
	{
		lock (gate) users[userCode - 1].AdReward += ruby;
	}

	// The pending ad reward, answered once and added to the user's ruby.
	object AdReward(User u, JsonElement body)
	{
		if (u == null) return new { result = 0, reward = 0, total_ruby = 0 };
		int reward = u.AdReward;
		u.AdReward = 0;
		u.Ruby += reward;
		return new { result = 1, reward, total_ruby = u.Ruby };
	}

	// The account as the phone sends it: SHA-256 of the e-mail, lower-case hex.
	static string HashedEmail(string email)
	{
		return Convert.ToHexString(System.Security.Cryptography.SHA256.HashData(Encoding.UTF8.GetBytes(email))).ToLowerInvariant();
	}

	bool Pay(User u, int price)
	{
		if (u.Ruby < price) return false;
		u.Ruby -= price;
		return true;
	}

	static int Owns(User u, string code)
	{
		return u != null && u.Bought.Contains(code) ? 1 : 0;
	}

	int Friendly(User u)
	{
		return users.Count(x => x.Favourites.Contains(u.Code));
	}

	string Img(string name)
	{
		return BaseUrl + "/img/" + name + ".png";
	}

	static string Field(JsonElement body, string name)
	{
		if (body.ValueKind != JsonValueKind.Object || !body.TryGetProperty(name, out JsonElement v)) return "";
		return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
	}

	// One request per connection: request line, headers, body (Content-Length); answer and close.
	void Serve(TcpClient client)
	{
		try
		{
			using (client)
			using (NetworkStream stream = client.GetStream())
			{
				string[] request = (ReadLine(stream) ?? "").Split(' ');
				if (request.Length < 2) return;
				int length = 0;
				string header;
				while (!string.IsNullOrEmpty(header = ReadLine(stream)))
				{
					string h = header.ToLowerInvariant();
					if (h.StartsWith("content-length:")) length = int.Parse(h.Substring(15).Trim());
				}
				int status;
				string type;
				byte[] data = Handle(request[0], request[1], Encoding.UTF8.GetString(ReadBytes(stream, length)), out status, out type);
				string head = "HTTP/1.1 " + status + (status == 200 ? " OK" : status == 404 ? " Not Found" : " Bad Request") + "\r\nContent-Type: " + type
					+ "\r\nContent-Length: " + data.Length + "\r\nConnection: close\r\n\r\n";
				stream.Write(Encoding.ASCII.GetBytes(head));
				stream.Write(data);
			}
		}
		catch (IOException) { }
	}

	byte[] Handle(string method, string target, string body, out int status, out string type)
	{
		string path = target.Split('?')[0];
		int userCode = 0;
		if (target.Contains('?'))
		{
			foreach (string pair in target.Substring(target.IndexOf('?') + 1).Split('&'))
			{
				if (pair.StartsWith("user_code=")) int.TryParse(pair.Substring(10), out userCode);
			}
		}
		status = 200;
		type = "application/json";
		Func<User, JsonElement, object> command;
		if (method == "GET" && path.StartsWith("/img/") && path.EndsWith(".png"))
		{
			type = "image/png";
			lock (gate)
			{
				string name = path.Substring(5, path.Length - 9);
				if (!images.ContainsKey(name)) images[name] = BlankPng(name);
				return images[name];
			}
		}
		if (method == "GET" && path.StartsWith("/pkg/") && path.EndsWith(".zip"))
		{
			byte[] zip = PackageZip(path.Substring(5, path.Length - 9));
			if (zip != null)
			{
				type = "application/zip";
				return zip;
			}
			status = 404;
		}
		else if (method == "POST" && commands.TryGetValue(path.TrimStart('/'), out command))
		{
			object answer;
			try
			{
				JsonElement json = body.Trim() == "" ? default(JsonElement) : JsonDocument.Parse(body).RootElement;
				lock (gate)
				{
					answer = command(users.Find(x => x.Code == userCode), json);
				}
			}
			catch (JsonException)
			{
				answer = null;
			}
			if (answer != null)
			{
				return JsonSerializer.SerializeToUtf8Bytes(new Dictionary<string, object> { { path.TrimStart('/'), answer } });
			}
			status = 400;
		}
		else
		{
			status = 404;
		}
		type = "text/plain";
		return Encoding.ASCII.GetBytes(status == 404 ? "unknown command" : "bad request");
	}

	static string ReadLine(Stream stream)
	{
		StringBuilder sb = new StringBuilder();
		int b;
		while ((b = stream.ReadByte()) >= 0 && b != '\n')
		{
			if (b != '\r') sb.Append((char)b);
		}
		return b < 0 && sb.Length == 0 ? null : sb.ToString();
	}

	static byte[] ReadBytes(Stream stream, int length)
	{
		byte[] data = new byte[length];
		stream.ReadExactly(data, 0, length);
		return data;
	}

	// A package's zip: the app's package data (the base zip and the server language's zip, with its tips) under items/<code>/.
	// A shop item <kind>_<package>_<n>: one picture of the base data for that kind under items/<package code>/<folder>/, its
	// name field the item's code. Else null.
	byte[] PackageZip(string code)
	{
		string[] parts = code.Split('_');
		Goods package = packages.Find(p => p.Code == code);
		Goods item = items.Find(x => x.Code == code);
		if (package == null && item != null) package = packages.Find(p => p.Code.Split('_')[0] == parts[1]);
		if (package == null) return null;
		string folder = item == null ? "" : itemFolders[parts[0]];
		MemoryStream result = new MemoryStream();
		using (ZipArchive zip = new ZipArchive(result, ZipArchiveMode.Create, true))
		{
			foreach (string source in item == null ? new[] { "base", lang } : new[] { "base" })
			{
				using (ZipArchive from = ZipFile.OpenRead(AssetZip(source)))
				{
					foreach (ZipArchiveEntry entry in from.Entries)
					{
						string name = entry.FullName.Substring(entry.FullName.IndexOf('/', "items/".Length) + 1);	// after items/<folder>/
						if (item != null && (!name.StartsWith(folder) || name.IndexOf('/', folder.Length) >= 0)) continue;
						if (item != null) name = folder + name.Substring(folder.Length, name.LastIndexOf('_') + 1 - folder.Length) + code.Replace("_", "") + ".png";
						using (Stream a = entry.Open(), b = zip.CreateEntry("items/" + package.Code + "/" + name).Open()) a.CopyTo(b);
						if (item != null) break;
					}
				}
			}
		}
		return result.ToArray();
	}

	// apk/assets/wedding_package_<name>.zip, searched upwards from the program's folder.
	static string AssetZip(string name)
	{
		string file = Path.Combine("apk", "assets", "wedding_package_" + name + ".zip");
		for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
		{
			if (File.Exists(Path.Combine(d.FullName, file))) return Path.Combine(d.FullName, file);
		}
		throw new FileNotFoundException(file);
	}

	// A plain-colour PNG whose size follows the name's kind (thumb_, icon_, sshot_, banner_, face_).
	static byte[] BlankPng(string name)
	{
		int w = 64, h = 64;
		switch (name.Split('_')[0])
		{
			case "thumb": w = 140; h = 140; break;
			case "icon": w = 100; h = 100; break;
			case "sshot": w = 240; h = 400; break;
			case "banner": w = 480; h = 120; break;
			case "face": w = 100; h = 100; break;
		}
		int hash = name.Aggregate(17, (a, c) => a * 31 + c) & 0x7fffffff;
		byte[] rgb = { (byte)(160 + hash % 96), (byte)(160 + hash / 96 % 96), (byte)(160 + hash / 9216 % 96) };
		MemoryStream raw = new MemoryStream();
		using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Optimal, true))
		{
			byte[] row = new byte[1 + w * 3];
			for (int x = 0; x < w; x++) Array.Copy(rgb, 0, row, 1 + x * 3, 3);
			for (int y = 0; y < h; y++) z.Write(row);
		}
		MemoryStream png = new MemoryStream();
		png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
		byte[] ihdr = new byte[13];
		BigEndian(ihdr, 0, w);
		BigEndian(ihdr, 4, h);
		ihdr[8] = 8;
		ihdr[9] = 2;
		Chunk(png, "IHDR", ihdr);
		Chunk(png, "IDAT", raw.ToArray());
		Chunk(png, "IEND", new byte[0]);
		return png.ToArray();
	}

	static void Chunk(Stream png, string kind, byte[] data)
	{
		byte[] head = new byte[8];
		BigEndian(head, 0, data.Length);
		Encoding.ASCII.GetBytes(kind, 0, 4, head, 4);
		uint crc = 0xffffffff;
		foreach (byte b in head.Skip(4).Concat(data))
		{
			crc ^= b;
			for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xedb88320 ^ (crc >> 1) : crc >> 1;
		}
		byte[] tail = new byte[4];
		BigEndian(tail, 0, (int)~crc);
		png.Write(head);
		png.Write(data);
		png.Write(tail);
	}

	static void BigEndian(byte[] buffer, int at, int value)
	{
		for (int i = 0; i < 4; i++) buffer[at + i] = (byte)(value >> (24 - 8 * i));
	}
}
