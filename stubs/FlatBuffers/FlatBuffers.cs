// Stand-in for the old FlatBuffers C# API (Table as a base class, StartObject/EndObject) that the
// generated tables use. Not FlatBuffers itself: a thin layer handing on to Google.FlatBuffers from
// NuGet, which builds and reads the bytes.
using G = Google.FlatBuffers;

namespace FlatBuffers
{
    public sealed class ByteBuffer
    {
        internal readonly G.ByteBuffer inner;
        public ByteBuffer(byte[] buffer) { inner = new G.ByteBuffer(buffer); }
        internal ByteBuffer(G.ByteBuffer inner) { this.inner = inner; }
        public int Position { get { return inner.Position; } set { inner.Position = value; } }
        /// <summary>The whole backing array; the data starts at Position.</summary>
        public byte[] Data { get { return inner.ToFullArray(); } }
        public byte Get(int index) { return inner.Get(index); }
        public sbyte GetSbyte(int index) { return inner.GetSbyte(index); }
        public int GetInt(int index) { return inner.GetInt(index); }
        public long GetLong(int index) { return inner.GetLong(index); }
    }

    public struct Offset<T> where T : class
    {
        public int Value;
        public Offset(int value) { Value = value; }
    }

    public struct VectorOffset
    {
        public int Value;
        public VectorOffset(int value) { Value = value; }
    }

    public sealed class FlatBufferBuilder
    {
        private readonly G.FlatBufferBuilder _b;
        public FlatBufferBuilder(int initialSize) { _b = new G.FlatBufferBuilder(initialSize); }
        /// <summary>
        /// Each read wraps the same G.ByteBuffer in a new ByteBuffer, so two reads are different
        /// objects. A Position set through either one is still seen by both. In the old FlatBuffers
        /// API, DataBuffer gives back the builder's own buffer object every time.
        /// </summary>
        public ByteBuffer DataBuffer { get { return new ByteBuffer(_b.DataBuffer); } }
        public int Offset { get { return _b.Offset; } }
        public void StartObject(int numFields) { _b.StartTable(numFields); }
        public int EndObject() { return _b.EndTable(); }
        public void AddInt(int o, int x, int d) { _b.AddInt(o, x, d); }
        public void AddLong(int o, long x, long d) { _b.AddLong(o, x, d); }
        public void AddSbyte(int o, sbyte x, sbyte d) { _b.AddSbyte(o, x, d); }
        public void AddBool(int o, bool x, bool d) { _b.AddBool(o, x, d); }
        public void AddOffset(int o, int x, int d) { _b.AddOffset(o, x, d); }
        public void AddOffset(int off) { _b.AddOffset(off); }
        public void StartVector(int elemSize, int count, int alignment) { _b.StartVector(elemSize, count, alignment); }
        public VectorOffset EndVector() { return new VectorOffset(_b.EndVector().Value); }
        public void Finish(int rootTable) { _b.Finish(rootTable); }
    }

    /// <summary>The old base class of generated tables.</summary>
    public abstract class Table
    {
        protected int bb_pos;
        protected ByteBuffer bb;
        private G.Table T { get { return new G.Table(bb_pos, bb.inner); } }
        protected int __offset(int vtableOffset) { return T.__offset(vtableOffset); }
        protected int __indirect(int offset) { return T.__indirect(offset); }
        protected int __vector(int offset) { return T.__vector(offset); }
        protected int __vector_len(int offset) { return T.__vector_len(offset); }
    }
}
