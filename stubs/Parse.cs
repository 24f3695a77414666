// Stand-in for the Parse SDK (ParseObject, ParseQuery): the backend is a store in this process. When the
// environment variable PARSE_DATA names a JSON file ({"ClassName": [{"key": value, ...}, ...]}), the store
// is read from it at first use and written back after each save. While that file can't be read, the backend
// acts as one that can't be reached: saves and queries come back as failed tasks.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;
using UnityEngine;

namespace Parse {
    public class ParseObject {
        private static Dictionary<string, List<ParseObject>> store;
        private static string storePath;

        private readonly string className;
        private readonly Dictionary<string, object> values;

        public ParseObject(string className) : this(className, new Dictionary<string, object>()) {
        }

        private ParseObject(string className, Dictionary<string, object> values) {
            this.className = className;
            this.values = values;
        }

        public object this[string key] {
            get { return values[key]; }
            set { values[key] = value; }
        }

        public bool ContainsKey(string key) {
            return values.ContainsKey(key);
        }

        public T Get<T>(string key) {
            return values[key] is JsonElement json ? json.Deserialize<T>() : (T)values[key];
        }

        /// <summary>
        /// Each call appends this object to its class's list, so saving one object twice stores it
        /// twice, whereas Parse updates an object that is already saved.
        /// </summary>
        public Task SaveAsync() {
            try {
                Objects(className).Add(this);
            } catch (Exception e) {
                return Task.FromException(e);
            }
            Debug.Log("[parse] saved " + this);
            if (storePath != null) {
                Dictionary<string, List<Dictionary<string, object>>> data = new Dictionary<string, List<Dictionary<string, object>>>();
                foreach (KeyValuePair<string, List<ParseObject>> pair in store) {
                    data[pair.Key] = pair.Value.ConvertAll(o => o.values);
                }
                File.WriteAllText(storePath, JsonSerializer.Serialize(data));
            }
            return Task.CompletedTask;
        }

        public static ParseQuery<ParseObject> GetQuery(string className) {
            return new ParseQuery<ParseObject>(className, new Dictionary<string, object>());
        }

        public override string ToString() {
            return className + " " + JsonSerializer.Serialize(values);
        }

        internal static List<ParseObject> Objects(string className) {
            string path = Environment.GetEnvironmentVariable("PARSE_DATA");
            if (store == null || path != storePath) {
                Dictionary<string, List<ParseObject>> loaded = new Dictionary<string, List<ParseObject>>();
                if (path != null && File.Exists(path)) {
                    string json = File.ReadAllText(path);
                    foreach (KeyValuePair<string, List<Dictionary<string, object>>> pair in JsonSerializer.Deserialize<Dictionary<string, List<Dictionary<string, object>>>>(json)) {
                        loaded[pair.Key] = pair.Value.ConvertAll(values => new ParseObject(pair.Key, values));
                    }
                }
                storePath = path;
                store = loaded;
            }
            if (!store.ContainsKey(className)) {
                store[className] = new List<ParseObject>();
            }
            return store[className];
        }
    }

    public class ParseQuery<T> where T : ParseObject {
        private readonly string className;
        private readonly Dictionary<string, object> constraints;

        internal ParseQuery(string className, Dictionary<string, object> constraints) {
            this.className = className;
            this.constraints = constraints;
        }

        public ParseQuery<T> WhereEqualTo(string key, object value) {
            return new ParseQuery<T>(className, new Dictionary<string, object>(constraints) { [key] = value });
        }

        /// <summary>
        /// The first saved object of the class whose values equal every constraint, or null.
        /// </summary>
        public Task<T> FirstOrDefaultAsync() {
            try {
                return Task.FromResult((T)ParseObject.Objects(className).Find(o => IsMatch(o)));
            } catch (Exception e) {
                return Task.FromException<T>(e);
            }
        }

        private bool IsMatch(ParseObject parseObject) {
            foreach (KeyValuePair<string, object> constraint in constraints) {
                if (!parseObject.ContainsKey(constraint.Key) ||
                    JsonSerializer.Serialize(parseObject[constraint.Key]) != JsonSerializer.Serialize(constraint.Value)) {
                    return false;
                }
            }
            return true;
        }
    }
}
