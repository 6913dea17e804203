/// <summary>
/// Key-value settings store with typed getters that take a fallback value, typed setters, an
/// explicit Save and JSON export.
/// </summary>
public interface ISmartHashtable {
	bool isEmpty {get;}
	long GetInt(string v, long def);
	double GetDouble(string v, double def);
	string GetString(string v, string def);
	void SetString(string id, string v);
	void SetInt(string id, int v);
	void SetInt(string id, long v);
	void SetDouble(string id, double v);
	void Save();
	Newtonsoft.Json.Linq.JObject ToJson();
}
