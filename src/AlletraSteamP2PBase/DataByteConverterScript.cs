/*
 * Packs a message type and a list of values into a byte array for peer-to-peer packets, and
 * unpacks them again. GetBytes writes the type as the first byte and hands each value to Write,
 * which picks an encoding from the value's runtime type. The Receive overloads open a reader past
 * that byte and fill each out parameter through R and Read, which pick the decoding from the
 * parameter's declared type. The bytes carry no type tags, so the receiver must ask for exactly
 * the types and order the sender used, or later fields shift and either read wrongly or run past
 * the end.
 */
using System;
using System.IO;
using UnityEngine;
using Steamworks;

namespace AlletraSteamP2PBase
{
    //packet: msgType byte, then each value in order; arrays are their length then their elements
    public static class DataByteConverterScript
    {
        /// <summary>
        /// Example: GetBytes(t, 5, true) gives six bytes: the type byte, four little-endian bytes
        /// for the int and one byte for the bool. GetBytes(t) with no values gives only the type
        /// byte.
        /// </summary>
        public static byte[] GetBytes(msgType _type, params object[] _values)
        {
            MemoryStream _ms = new MemoryStream();
            BinaryWriter _w = new BinaryWriter(_ms);
            _w.Write((byte)_type);
            foreach (object _o in _values)
            {
                Write(_w, _o);
            }
            // Flush pushes anything the writer still holds into the MemoryStream before ToArray
            // copies the stream's contents.
            _w.Flush();
            return _ms.ToArray();
        }
        /// <summary>
        /// The checks run from the top and the first match wins. A value that matches none of them
        /// falls to the array branch, so a type not listed here (a short, a long, a class) throws
        /// InvalidCastException there, and a null value throws NullReferenceException, instead of
        /// being written.
        /// </summary>
        static void Write(BinaryWriter _w, object _o)
        {
            if (_o is bool)
            {
                _w.Write((bool)_o);
            }
            else if (_o is byte)
            {
                _w.Write((byte)_o);
            }
            else if (_o is int)
            {
                _w.Write((int)_o);
            }
            else if (_o is uint)
            {
                _w.Write((uint)_o);
            }
            else if (_o is ulong)
            {
                _w.Write((ulong)_o);
            }
            else if (_o is float)
            {
                _w.Write((float)_o);
            }
            else if (_o is double)
            {
                _w.Write((double)_o);
            }
            else if (_o is string)
            {
                // BinaryWriter puts the string's UTF-8 byte length in front in a variable-length
                // form, and ReadString on the receiving side consumes it.
                _w.Write((string)_o);
            }
            else if (_o is Enum)
            {
                // Every enum travels as four bytes whatever its underlying type, and Read turns it
                // back with Enum.ToObject. An enum value outside Int32's range makes
                // Convert.ToInt32 throw OverflowException.
                _w.Write(Convert.ToInt32(_o));
            }
            else if (_o is CSteamID)
            {
                _w.Write(((CSteamID)_o).m_SteamID);
            }
            else if (_o is Vector3)
            {
                Vector3 _v = (Vector3)_o;
                _w.Write(_v.x);
                _w.Write(_v.y);
                _w.Write(_v.z);
            }
            else if (_o is Vector3d)
            {
                Vector3d _v = (Vector3d)_o;
                _w.Write(_v.x);
                _w.Write(_v.y);
                _w.Write(_v.z);
            }
            else if (_o is Quaternion)
            {
                Quaternion _v = (Quaternion)_o;
                _w.Write(_v.x);
                _w.Write(_v.y);
                _w.Write(_v.z);
                _w.Write(_v.w);
            }
            else if (_o is Color)
            {
                Color _v = (Color)_o;
                _w.Write(_v.r);
                _w.Write(_v.g);
                _w.Write(_v.b);
                _w.Write(_v.a);
            }
            else
            {
                // An array travels as an Int32 element count followed by each element written
                // through Write again, so nested arrays and arrays of any listed type work. For
                // example, new int[] {7, 8} takes 4 + 4 + 4 = 12 bytes.
                Array _a = (Array)_o;
                _w.Write(_a.Length);
                foreach (object _e in _a)
                {
                    Write(_w, _e);
                }
            }
        }
        /// <summary>
        /// Decoding follows _t, the type the receiver asks for, not the type that was sent. Each
        /// branch reads exactly as many bytes as the matching Write branch wrote. If the stream
        /// ends early, BinaryReader throws EndOfStreamException.
        /// </summary>
        static object Read(BinaryReader _r, Type _t)
        {
            if (_t == typeof(bool)) return _r.ReadBoolean();
            if (_t == typeof(byte)) return _r.ReadByte();
            if (_t == typeof(int)) return _r.ReadInt32();
            if (_t == typeof(uint)) return _r.ReadUInt32();
            if (_t == typeof(ulong)) return _r.ReadUInt64();
            if (_t == typeof(float)) return _r.ReadSingle();
            if (_t == typeof(double)) return _r.ReadDouble();
            if (_t == typeof(string)) return _r.ReadString();
            if (_t.IsEnum) return Enum.ToObject(_t, _r.ReadInt32());
            if (_t == typeof(CSteamID)) return new CSteamID(_r.ReadUInt64());
            if (_t == typeof(Vector3)) return new Vector3(_r.ReadSingle(), _r.ReadSingle(), _r.ReadSingle());
            if (_t == typeof(Vector3d)) return new Vector3d(_r.ReadDouble(), _r.ReadDouble(), _r.ReadDouble());
            if (_t == typeof(Quaternion)) return new Quaternion(_r.ReadSingle(), _r.ReadSingle(), _r.ReadSingle(), _r.ReadSingle());
            if (_t == typeof(Color)) return new Color(_r.ReadSingle(), _r.ReadSingle(), _r.ReadSingle(), _r.ReadSingle());
            //otherwise an array
            Array _a = Array.CreateInstance(_t.GetElementType(), _r.ReadInt32());
            // The array type's element type drives both the count read just before and the
            // recursive read of each element. A requested type that is neither listed above nor an
            // array has no element type, so CreateInstance throws.
            for (int i = 0; i < _a.Length; i++)
            {
                _a.SetValue(Read(_r, _t.GetElementType()), i);
            }
            return _a;
        }
        /// <summary>
        /// Starts the reader at offset 1 so that the first read is the first value; Dispatch reads
        /// the msgType itself from index 0. An empty array gives a count of -1, and the
        /// MemoryStream constructor throws.
        /// </summary>
        static BinaryReader Reader(byte[] _bytes)
        {
            //skip the msgType byte
            return new BinaryReader(new MemoryStream(_bytes, 1, _bytes.Length - 1));
        }
        /// <summary>
        /// Unboxing to T works because Read returns exactly the type asked for, including arrays
        /// built by Array.CreateInstance with T's element type.
        /// </summary>
        static T R<T>(BinaryReader _r)
        {
            return (T)Read(_r, typeof(T));
        }
        /// <summary>
        /// Each overload reads its outs left to right from one reader, in the order of GetBytes'
        /// values. Overloads exist for 1 to 9, 11, 12 and 16 values, and any bytes after the last
        /// out are ignored.
        /// </summary>
        public static void Receive<T1>(byte[] _bytes, out T1 _1) { BinaryReader _r = Reader(_bytes); _1 = R<T1>(_r); }
        public static void Receive<T1, T2>(byte[] _bytes, out T1 _1, out T2 _2) { BinaryReader _r = Reader(_bytes); _1 = R<T1>(_r); _2 = R<T2>(_r); }
        public static void Receive<T1, T2, T3>(byte[] _bytes, out T1 _1, out T2 _2, out T3 _3) { BinaryReader _r = Reader(_bytes); _1 = R<T1>(_r); _2 = R<T2>(_r); _3 = R<T3>(_r); }
        public static void Receive<T1, T2, T3, T4>(byte[] _bytes, out T1 _1, out T2 _2, out T3 _3, out T4 _4) { BinaryReader _r = Reader(_bytes); _1 = R<T1>(_r); _2 = R<T2>(_r); _3 = R<T3>(_r); _4 = R<T4>(_r); }
        public static void Receive<T1, T2, T3, T4, T5>(byte[] _bytes, out T1 _1, out T2 _2, out T3 _3, out T4 _4, out T5 _5) { BinaryReader _r = Reader(_bytes); _1 = R<T1>(_r); _2 = R<T2>(_r); _3 = R<T3>(_r); _4 = R<T4>(_r); _5 = R<T5>(_r); }
        public static void Receive<T1, T2, T3, T4, T5, T6>(byte[] _bytes, out T1 _1, out T2 _2, out T3 _3, out T4 _4, out T5 _5, out T6 _6) { BinaryReader _r = Reader(_bytes); _1 = R<T1>(_r); _2 = R<T2>(_r); _3 = R<T3>(_r); _4 = R<T4>(_r); _5 = R<T5>(_r); _6 = R<T6>(_r); }
        public static void Receive<T1, T2, T3, T4, T5, T6, T7>(byte[] _bytes, out T1 _1, out T2 _2, out T3 _3, out T4 _4, out T5 _5, out T6 _6, out T7 _7) { BinaryReader _r = Reader(_bytes); _1 = R<T1>(_r); _2 = R<T2>(_r); _3 = R<T3>(_r); _4 = R<T4>(_r); _5 = R<T5>(_r); _6 = R<T6>(_r); _7 = R<T7>(_r); }
        public static void Receive<T1, T2, T3, T4, T5, T6, T7, T8>(byte[] _bytes, out T1 _1, out T2 _2, out T3 _3, out T4 _4, out T5 _5, out T6 _6, out T7 _7, out T8 _8) { BinaryReader _r = Reader(_bytes); _1 = R<T1>(_r); _2 = R<T2>(_r); _3 = R<T3>(_r); _4 = R<T4>(_r); _5 = R<T5>(_r); _6 = R<T6>(_r); _7 = R<T7>(_r); _8 = R<T8>(_r); }
        public static void Receive<T1, T2, T3, T4, T5, T6, T7, T8, T9>(byte[] _bytes, out T1 _1, out T2 _2, out T3 _3, out T4 _4, out T5 _5, out T6 _6, out T7 _7, out T8 _8, out T9 _9) { BinaryReader _r = Reader(_bytes); _1 = R<T1>(_r); _2 = R<T2>(_r); _3 = R<T3>(_r); _4 = R<T4>(_r); _5 = R<T5>(_r); _6 = R<T6>(_r); _7 = R<T7>(_r); _8 = R<T8>(_r); _9 = R<T9>(_r); }
        public static void Receive<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11>(byte[] _bytes, out T1 _1, out T2 _2, out T3 _3, out T4 _4, out T5 _5, out T6 _6, out T7 _7, out T8 _8, out T9 _9, out T10 _10, out T11 _11) { BinaryReader _r = Reader(_bytes); _1 = R<T1>(_r); _2 = R<T2>(_r); _3 = R<T3>(_r); _4 = R<T4>(_r); _5 = R<T5>(_r); _6 = R<T6>(_r); _7 = R<T7>(_r); _8 = R<T8>(_r); _9 = R<T9>(_r); _10 = R<T10>(_r); _11 = R<T11>(_r); }
        public static void Receive<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12>(byte[] _bytes, out T1 _1, out T2 _2, out T3 _3, out T4 _4, out T5 _5, out T6 _6, out T7 _7, out T8 _8, out T9 _9, out T10 _10, out T11 _11, out T12 _12) { BinaryReader _r = Reader(_bytes); _1 = R<T1>(_r); _2 = R<T2>(_r); _3 = R<T3>(_r); _4 = R<T4>(_r); _5 = R<T5>(_r); _6 = R<T6>(_r); _7 = R<T7>(_r); _8 = R<T8>(_r); _9 = R<T9>(_r); _10 = R<T10>(_r); _11 = R<T11>(_r); _12 = R<T12>(_r); }
        public static void Receive<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14, T15, T16>(byte[] _bytes, out T1 _1, out T2 _2, out T3 _3, out T4 _4, out T5 _5, out T6 _6, out T7 _7, out T8 _8, out T9 _9, out T10 _10, out T11 _11, out T12 _12, out T13 _13, out T14 _14, out T15 _15, out T16 _16) { BinaryReader _r = Reader(_bytes); _1 = R<T1>(_r); _2 = R<T2>(_r); _3 = R<T3>(_r); _4 = R<T4>(_r); _5 = R<T5>(_r); _6 = R<T6>(_r); _7 = R<T7>(_r); _8 = R<T8>(_r); _9 = R<T9>(_r); _10 = R<T10>(_r); _11 = R<T11>(_r); _12 = R<T12>(_r); _13 = R<T13>(_r); _14 = R<T14>(_r); _15 = R<T15>(_r); _16 = R<T16>(_r); }
    }
}
