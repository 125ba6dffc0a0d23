/*
 * Reads and writes a FlatBuffers table that holds a vector of chest slots. Each slot is itself a
 * table with a state, a long, an optional nested chest table and a flag. Readers wrap a shared
 * ByteBuffer and an absolute position, look each field up through the vtable, and fall back to a
 * default when the field is absent. Writers must work bottom-up on one FlatBufferBuilder: they end
 * each chest and slot first, gather the slot offsets into a vector, add that vector to the outer
 * table, and pass the outer offset to the finish call.
 */
namespace ChestSlots
{
  using global::System;
  using global::FlatBuffers;

  public sealed class ChestSlotsData_FB : Table {
    public static ChestSlotsData_FB GetRootAsChestSlotsData_FB(ByteBuffer _bb) { return GetRootAsChestSlotsData_FB(_bb, new ChestSlotsData_FB()); }
    /// <summary>
    /// The first four bytes at the buffer position hold an offset to the root table, so adding that
    /// offset to the position gives the table's absolute start.
    /// </summary>
    public static ChestSlotsData_FB GetRootAsChestSlotsData_FB(ByteBuffer _bb, ChestSlotsData_FB obj) { return (obj.__init(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
    public ChestSlotsData_FB __init(int _i, ByteBuffer _bb) { bb_pos = _i; bb = _bb; return this; }

    public ChestSlot_FB GetChestSlots(int j) { return GetChestSlots(new ChestSlot_FB(), j); }
    /// <summary>
    /// Each vector element is a 4-byte relative offset, so element j sits at the vector start plus
    /// j*4 and is then followed to its table. j is expected to be below ChestSlotsLength, and a
    /// missing vector yields null.
    /// </summary>
    public ChestSlot_FB GetChestSlots(ChestSlot_FB obj, int j) { int o = __offset(4); return o != 0 ? obj.__init(__indirect(__vector(o) + j * 4), bb) : null; }
    public int ChestSlotsLength { get { int o = __offset(4); return o != 0 ? __vector_len(o) : 0; } }

    public static Offset<ChestSlotsData_FB> CreateChestSlotsData_FB(FlatBufferBuilder builder,
      VectorOffset chestSlots = default(VectorOffset)) {
      builder.StartObject(1);
      AddChestSlots(builder, chestSlots);
      return EndChestSlotsData_FB(builder);
    }

    public static void StartChestSlotsData_FB(FlatBufferBuilder builder) { builder.StartObject(1); }
    public static void AddChestSlots(FlatBufferBuilder builder, VectorOffset chestSlotsOffset) { builder.AddOffset(0, chestSlotsOffset.Value, 0); }
    /// <summary>
    /// The builder writes back to front, so elements are added from last to first and index 0 reads
    /// back as the first array item.
    /// </summary>
    public static VectorOffset CreateChestSlotsVector(FlatBufferBuilder builder, Offset<ChestSlot_FB>[] data) { builder.StartVector(4, data.Length, 4); for (int i = data.Length - 1; i >= 0; i--) builder.AddOffset(data[i].Value); return builder.EndVector(); }
    public static void StartChestSlotsVector(FlatBufferBuilder builder, int numElems) { builder.StartVector(4, numElems, 4); }
    public static Offset<ChestSlotsData_FB> EndChestSlotsData_FB(FlatBufferBuilder builder) {
      int o = builder.EndObject();
      return new Offset<ChestSlotsData_FB>(o);
    }
    public static void FinishChestSlotsData_FBBuffer(FlatBufferBuilder builder, Offset<ChestSlotsData_FB> offset) { builder.Finish(offset.Value); }
  };

  public sealed class ChestSlot_FB : Table {
    public static ChestSlot_FB GetRootAsChestSlot_FB(ByteBuffer _bb) { return GetRootAsChestSlot_FB(_bb, new ChestSlot_FB()); }
    public static ChestSlot_FB GetRootAsChestSlot_FB(ByteBuffer _bb, ChestSlot_FB obj) { return (obj.__init(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
    public ChestSlot_FB __init(int _i, ByteBuffer _bb) { bb_pos = _i; bb = _bb; return this; }

    /// <summary>
    /// Vtable offset 4 maps to field index 0 (offset = 4 + 2*index), which matches AddState. An
    /// absent field reads as state value 0.
    /// </summary>
    public ChestSlotState State { get { int o = __offset(4); return (ChestSlotState)(o != 0 ? bb.GetSbyte(o + bb_pos) : (sbyte)0); } }
    public long OpenData { get { int o = __offset(6); return o != 0 ? bb.GetLong(o + bb_pos) : (long)0; } }
    public Chest_FB Chest { get { return GetChest(new Chest_FB()); } }
    public Chest_FB GetChest(Chest_FB obj) { int o = __offset(8); return o != 0 ? obj.__init(__indirect(o + bb_pos), bb) : null; }
    public bool Invited { get { int o = __offset(10); return o != 0 ? 0 != bb.Get(o + bb_pos) : (bool)false; } }

    public static Offset<ChestSlot_FB> CreateChestSlot_FB(FlatBufferBuilder builder,
        ChestSlotState state = ChestSlotState.NotAvalaible,
        long openData = 0,
        Offset<Chest_FB> chest = default(Offset<Chest_FB>),
        bool invited = false) {
      // Fields are added largest first, the 8-byte long before the 4-byte offset and the 1-byte
      // values, which keeps padding low. A value equal to its default is not written.
      builder.StartObject(4);
      AddOpenData(builder, openData);
      AddChest(builder, chest);
      AddInvited(builder, invited);
      AddState(builder, state);
      return EndChestSlot_FB(builder);
    }

    public static void StartChestSlot_FB(FlatBufferBuilder builder) { builder.StartObject(4); }
    public static void AddState(FlatBufferBuilder builder, ChestSlotState state) { builder.AddSbyte(0, (sbyte)state, 0); }
    public static void AddOpenData(FlatBufferBuilder builder, long openData) { builder.AddLong(1, (long)openData, 0); }
    public static void AddChest(FlatBufferBuilder builder, Offset<Chest_FB> chestOffset) { builder.AddOffset(2, chestOffset.Value, 0); }
    public static void AddInvited(FlatBufferBuilder builder, bool invited) { builder.AddBool(3, invited, false); }
    public static Offset<ChestSlot_FB> EndChestSlot_FB(FlatBufferBuilder builder) {
      int o = builder.EndObject();
      return new Offset<ChestSlot_FB>(o);
    }
  }
}
