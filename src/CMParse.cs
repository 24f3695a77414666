using Parse;

public class CMParse {

    /// <summary>
    /// The value under key, or defaultValue when the object lacks the key.
    /// </summary>
    public static T Get<T>(ParseObject parseObject, string key, T defaultValue) {
        if (parseObject.ContainsKey(key)) {
            return parseObject.Get<T>(key);
        }
        return defaultValue;
    }
}
