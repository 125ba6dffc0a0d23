/*
 * Reads and writes a FlatBuffers table that pairs two companion indices with a vector of companion
 * records, each holding an id, an upgrade level and an unlocked flag. Readers share one ByteBuffer
 * and resolve fields through the vtable. Builders must create every companion table and the vector
 * before starting the outer table, then end it and finish the buffer with its offset.
 */
using global::System;
using global::FlatBuffers;

public sealed class CompanionsData_FB : Table {
    public static CompanionsData_FB GetRootAsCompanionsData_FB(ByteBuffer _bb) { return GetRootAsCompanionsData_FB(_bb, new CompanionsData_FB()); }
    public static CompanionsData_FB GetRootAsCompanionsData_FB(ByteBuffer _bb, CompanionsData_FB obj) { return (obj.__init(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
    public CompanionsData_FB __init(int _i, ByteBuffer _bb) { bb_pos = _i; bb = _bb; return this; }

    /// <summary>
    /// Both indices default to -1 rather than 0, so a missing field reads back as -1. Writing -1
    /// through AddLeftCompanion also leaves the field out, yet it still reads back as -1.
    /// </summary>
    public int LeftCompanion { get { int o = __offset(4); return o != 0 ? bb.GetInt(o + bb_pos) : (int)-1; } }
    public int RightCompanion { get { int o = __offset(6); return o != 0 ? bb.GetInt(o + bb_pos) : (int)-1; } }
    public Companion_FB GetCompanions(int j) { return GetCompanions(new Companion_FB(), j); }
    /// <summary>
    /// Element j lies at the vector start plus j*4 bytes, one relative offset per companion. With
    /// no vector present this returns null and CompanionsLength is 0.
    /// </summary>
    public Companion_FB GetCompanions(Companion_FB obj, int j) { int o = __offset(8); return o != 0 ? obj.__init(__indirect(__vector(o) + j * 4), bb) : null; }
    public int CompanionsLength { get { int o = __offset(8); return o != 0 ? __vector_len(o) : 0; } }

    public static Offset<CompanionsData_FB> CreateCompanionsData_FB(FlatBufferBuilder builder,
      int leftCompanion = -1,
      int rightCompanion = -1,
      VectorOffset companions = default(VectorOffset)) {
      // StartObject(3) reserves three vtable slots for field indices 0 to 2, which the getters
      // read at vtable offsets 4, 6 and 8.
      builder.StartObject(3);
      AddCompanions(builder, companions);
      AddRightCompanion(builder, rightCompanion);
      AddLeftCompanion(builder, leftCompanion);
      return EndCompanionsData_FB(builder);
    }

    public static void StartCompanionsData_FB(FlatBufferBuilder builder) { builder.StartObject(3); }
    public static void AddLeftCompanion(FlatBufferBuilder builder, int leftCompanion) { builder.AddInt(0, leftCompanion, -1); }
    public static void AddRightCompanion(FlatBufferBuilder builder, int rightCompanion) { builder.AddInt(1, rightCompanion, -1); }
    public static void AddCompanions(FlatBufferBuilder builder, VectorOffset companionsOffset) { builder.AddOffset(2, companionsOffset.Value, 0); }
    /// <summary>
    /// Offsets are pushed from the last array item to the first because the builder grows
    /// backwards, leaving data[0] as element 0 when read.
    /// </summary>
    public static VectorOffset CreateCompanionsVector(FlatBufferBuilder builder, Offset<Companion_FB>[] data) { builder.StartVector(4, data.Length, 4); for (int i = data.Length - 1; i >= 0; i--) builder.AddOffset(data[i].Value); return builder.EndVector(); }
    public static void StartCompanionsVector(FlatBufferBuilder builder, int numElems) { builder.StartVector(4, numElems, 4); }
    public static Offset<CompanionsData_FB> EndCompanionsData_FB(FlatBufferBuilder builder) {
      int o = builder.EndObject();
      return new Offset<CompanionsData_FB>(o);
    }
    public static void FinishCompanionsData_FBBuffer(FlatBufferBuilder builder, Offset<CompanionsData_FB> offset) { builder.Finish(offset.Value); }
  };

  public sealed class Companion_FB : Table {
    public static Companion_FB GetRootAsCompanion_FB(ByteBuffer _bb) { return GetRootAsCompanion_FB(_bb, new Companion_FB()); }
    public static Companion_FB GetRootAsCompanion_FB(ByteBuffer _bb, Companion_FB obj) { return (obj.__init(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
    public Companion_FB __init(int _i, ByteBuffer _bb) { bb_pos = _i; bb = _bb; return this; }

    public int Id { get { int o = __offset(4); return o != 0 ? bb.GetInt(o + bb_pos) : (int)0; } }
    public int UpgradeLevel { get { int o = __offset(6); return o != 0 ? bb.GetInt(o + bb_pos) : (int)0; } }
    /// <summary>
    /// Any nonzero byte reads as true. An absent field reads as false, the same value AddUnlocked
    /// treats as the default and skips.
    /// </summary>
    public bool Unlocked { get { int o = __offset(8); return o != 0 ? 0 != bb.Get(o + bb_pos) : (bool)false; } }

    public static Offset<Companion_FB> CreateCompanion_FB(FlatBufferBuilder builder,
        int id = 0,
        int upgradeLevel = 0,
        bool unlocked = false) {
      // The 4-byte id and upgrade level go in before the one-byte flag so the larger values are
      // placed first and padding stays small.
      builder.StartObject(3);
      AddUpgradeLevel(builder, upgradeLevel);
      AddId(builder, id);
      AddUnlocked(builder, unlocked);
      return EndCompanion_FB(builder);
    }

    public static void StartCompanion_FB(FlatBufferBuilder builder) { builder.StartObject(3); }
    public static void AddId(FlatBufferBuilder builder, int id) { builder.AddInt(0, id, 0); }
    public static void AddUpgradeLevel(FlatBufferBuilder builder, int upgradeLevel) { builder.AddInt(1, upgradeLevel, 0); }
    public static void AddUnlocked(FlatBufferBuilder builder, bool unlocked) { builder.AddBool(2, unlocked, false); }
    public static Offset<Companion_FB> EndCompanion_FB(FlatBufferBuilder builder) {
      int o = builder.EndObject();
      return new Offset<Companion_FB>(o);
    }
  }
