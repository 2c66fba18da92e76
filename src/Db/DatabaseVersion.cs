using System;
using System.Collections.Generic;

namespace Quest.Toad.Db {

	/// <summary>
	/// A dotted database version such as "9.2" or "10.2.0.4". Versions compare by number, part
	/// by part, with missing parts taken as 0, so "9.2" equals "9.2.0" and "" equals "0".
	/// </summary>
	public sealed class DatabaseVersion : IComparable {
		private readonly int[] parts;

		public DatabaseVersion(string version) {
			List<int> list = new List<int>();
			if (!string.IsNullOrEmpty(version))
				foreach (string part in version.Split('.'))
					list.Add(int.Parse(part));
			parts = list.ToArray();
		}

		public DatabaseVersion(int major, int minor) {
			parts = new int[] { major, minor };
		}

		/// <summary>
		/// The text of the version; it reads back to an equal version.
		/// </summary>
		public string Version {
			get { return parts.Length == 0 ? "0" : string.Join(".", parts); }
		}

		public override string ToString() {
			return Version;
		}

		public int CompareTo(object obj) {
			DatabaseVersion other = (DatabaseVersion)obj;
			for (int i = 0; i < Math.Max(parts.Length, other.parts.Length); i++) {
				int res = Part(i).CompareTo(other.Part(i));
				if (res != 0)
					return res;
			}
			return 0;
		}

		private int Part(int index) {
			return index < parts.Length ? parts[index] : 0;
		}

		public override bool Equals(object obj) {
			return obj is DatabaseVersion && CompareTo(obj) == 0;
		}

		public override int GetHashCode() {
			// Trailing zero parts are left out, so equal versions hash alike.
			int hash = 0;
			int last = parts.Length - 1;
			while (last >= 0 && parts[last] == 0)
				last--;
			for (int i = 0; i <= last; i++)
				hash = hash * 31 + parts[i];
			return hash;
		}

		private static int Compare(DatabaseVersion a, DatabaseVersion b) {
			if (ReferenceEquals(a, null))
				return ReferenceEquals(b, null) ? 0 : -1;
			if (ReferenceEquals(b, null))
				return 1;
			return a.CompareTo(b);
		}

		public static bool operator ==(DatabaseVersion a, DatabaseVersion b) {
			return Compare(a, b) == 0;
		}

		public static bool operator !=(DatabaseVersion a, DatabaseVersion b) {
			return Compare(a, b) != 0;
		}

		public static bool operator <(DatabaseVersion a, DatabaseVersion b) {
			return Compare(a, b) < 0;
		}

		public static bool operator >(DatabaseVersion a, DatabaseVersion b) {
			return Compare(a, b) > 0;
		}

		public static bool operator <=(DatabaseVersion a, DatabaseVersion b) {
			return Compare(a, b) <= 0;
		}

		public static bool operator >=(DatabaseVersion a, DatabaseVersion b) {
			return Compare(a, b) >= 0;
		}
	}
}
