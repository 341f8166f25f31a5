// Stand-in for Anti-Cheat Toolkit's CodeStage.AntiCheat.ObscuredTypes: plain value holders, no encryption.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	[Serializable]
	public struct ObscuredInt : IEquatable<ObscuredInt>
	{
		/// <summary>
		/// The number is kept as it is and nothing compares it against a second copy, so no change
		/// made to it from outside is ever noticed; the Anti-Cheat Toolkit type can report such a
		/// change to its cheating detector.
		/// </summary>
		int m_nValue;

		public ObscuredInt(int nValue) { m_nValue = nValue; }

		public static implicit operator ObscuredInt(int nValue) { return new ObscuredInt(nValue); }
		public static implicit operator int(ObscuredInt o) { return o.m_nValue; }
		public static ObscuredInt operator ++(ObscuredInt o) { return new ObscuredInt(o.m_nValue + 1); }
		public static ObscuredInt operator --(ObscuredInt o) { return new ObscuredInt(o.m_nValue - 1); }
		public static bool operator ==(ObscuredInt a, ObscuredInt b) { return a.m_nValue == b.m_nValue; }
		public static bool operator !=(ObscuredInt a, ObscuredInt b) { return a.m_nValue != b.m_nValue; }

		public bool Equals(ObscuredInt o) { return m_nValue == o.m_nValue; }
		public override bool Equals(object obj) { return obj is ObscuredInt && Equals((ObscuredInt)obj); }
		public override int GetHashCode() { return m_nValue.GetHashCode(); }
		public override string ToString() { return m_nValue.ToString(); }
	}

	[Serializable]
	public sealed class ObscuredString : IEquatable<ObscuredString>
	{
		string m_strValue;

		ObscuredString(string strValue) { m_strValue = strValue; }

		public static implicit operator ObscuredString(string s) { return s == null ? null : new ObscuredString(s); }
		public static implicit operator string(ObscuredString o) { return (object)o == null ? null : o.m_strValue; }

		public static bool operator ==(ObscuredString a, ObscuredString b) { return (string)a == (string)b; }
		public static bool operator !=(ObscuredString a, ObscuredString b) { return (string)a != (string)b; }

		public bool Equals(ObscuredString o) { return (object)o != null && m_strValue == o.m_strValue; }
		public override bool Equals(object obj) { return Equals(obj as ObscuredString); }
		public override int GetHashCode() { return m_strValue.GetHashCode(); }
		public override string ToString() { return m_strValue; }
	}
}
