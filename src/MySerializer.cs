/// <summary>
/// Converts a save-game object graph, rooted at SaveData, to and from the Protocol Buffers wire
/// format by plugging into protobuf-net's TypeModel. GetKeyImpl turns a type into its index in
/// knownTypes, and Serialize and Deserialize switch on that index to reach one static Write and one
/// static Read per record type. Each Write emits its fields in ascending number order, skips zero,
/// false and null values, and nests child records as length-prefixed sub-items through the matching
/// Write overload. Each Read loops over field headers until its message ends, creating its target
/// lazily and merging into any instance passed in.
/// </summary>
public sealed class MySerializer : ProtoBuf.Meta.TypeModel
{
    /// <summary>
    /// The serializer keeps no per-instance state: every Write and Read below is static and
    /// knownTypes is shared, so any instance behaves the same as any other.
    /// </summary>
    public MySerializer()
    {
    }
    /// <summary>
    /// Position in this array is the key protobuf-net passes to Serialize and Deserialize, so
    /// MyChest is 0, SaveData is 10 and SceneWorld is 11. Both switches at the end hard-code the
    /// same numbering. Inserting or reordering an entry without renumbering both sends values to
    /// the wrong overload, where the cast throws InvalidCastException. Adding a record type means
    /// appending it here and adding a case to each switch.
    /// </summary>
    static readonly System.Type[] knownTypes = new System.Type[] { typeof(protosave.MyChest), typeof(protosave.MyCurrentQuests), typeof(protosave.MyItem), typeof(protosave.MyLoot), typeof(protosave.MyNPCInfo), typeof(protosave.MyQuaternion), typeof(protosave.MyQuestCompleted), typeof(protosave.MyVector3), typeof(protosave.PendingSpell), typeof(protosave.PermanentEnemyKilled), typeof(protosave.SaveData), typeof(protosave.SceneWorld) };
    /// <summary>
    /// Writes one chest's body: id as varint field 1, wasLooted as varint field 2 and each
    /// chestContent item as a separate sub-item under field 3. The body carries no length or end
    /// marker of its own. The caller frames it, either as the whole message or between StartSubItem
    /// and EndSubItem inside a SceneWorld.
    /// </summary>
    static void Write(protosave.MyChest obj, ProtoBuf.ProtoWriter dest)
    {
        // The exact Type comparison rejects derived classes before any byte is written, because
        // only MyChest's own fields are listed below and a subclass's extra members would
        // otherwise be dropped without notice.
        if ((object)obj.GetType() != (object)typeof(protosave.MyChest)) ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(protosave.MyChest), obj.GetType());
        {
            int val = obj.id;
            // Zero is never written, so a chest with id 0 produces no field 1 and reads back
            // holding whatever id the receiving chest already has. For id 5 the output is the tag
            // 0x08, that is (1 << 3) | 0 for field 1 with wire type Variant, followed by 0x05.
            if (val != default(int))
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.Variant, dest);
                // Negative ids are sign-extended to 64 bits before varint encoding, so -1 takes
                // ten bytes while any value from 0 to 127 takes one.
                ProtoBuf.ProtoWriter.WriteInt32(val, dest);
            }
        }
        {
            bool val = obj.wasLooted;
            // Only true is written, as tag 0x10 then 0x01. A false flag leaves field 2 out, and a
            // reader merging into an existing chest keeps that chest's flag.
            if (val)
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(2, ProtoBuf.WireType.Variant, dest);
                ProtoBuf.ProtoWriter.WriteBoolean(val, dest);
            }
        }
        {
            System.Collections.Generic.List<protosave.MyItem> val = obj.chestContent;
            // A null list and an empty list both produce no field-3 bytes, so the two cannot be
            // told apart after a round trip. The reader then leaves chestContent as the receiving
            // chest holds it.
            if (val != null)
            {
            foreach (protosave.MyItem elem in (System.Collections.Generic.List<protosave.MyItem>)val)
            {
                // Every item gets its own header with wire type String, tag 0x1A, making field 3
                // an unpacked repeated field whose elements Read gathers back in the order
                // written.
                ProtoBuf.ProtoWriter.WriteFieldHeader(3, ProtoBuf.WireType.String, dest);
                // StartSubItem hands back a token that EndSubItem uses to settle the length prefix
                // of the bytes Write(elem) produced. The three calls must stay paired in this
                // order. A missing EndSubItem leaves the prefix and the following fields out of
                // step.
                var tok = ProtoBuf.ProtoWriter.StartSubItem(elem, dest);
                Write(elem, dest);
                ProtoBuf.ProtoWriter.EndSubItem(tok, dest);
            }}
        }
    }
    /// <summary>
    /// Fills a chest from the reader's current message, merging into obj when it is given and
    /// building a new one when it is null. ReadFieldHeader returns 0 at the end of the enclosing
    /// sub-item or of the stream, which ends the loop.
    /// </summary>
    static protosave.MyChest Read(protosave.MyChest obj, ProtoBuf.ProtoReader source)
    {
        int num;
        // Headers are dispatched by number alone, so field order in the input is free. A scalar
        // field seen twice keeps its later value, and a repeated field keeps growing.
        while ((num = source.ReadFieldHeader()) > 0)
            switch (num)
            {
                case 1:
                    // The chest is built on the first header of any number and passed to
                    // NoteObject so the reader learns of the instance before its members are
                    // filled. Every case repeats this guard because any field may come first.
                    if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.MyChest(), source);}
                    // ReadInt32 decodes the varint that WriteInt32 produced, including the
                    // ten-byte form a negative id takes.
                    obj.id = source.ReadInt32();
                    continue;
                case 2:
                    if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.MyChest(), source);}
                    obj.wasLooted = source.ReadBoolean();
                    continue;
                case 3:
                    if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.MyChest(), source);}
                    {
                    // Items are appended to an existing list. Reading a stored list of three into
                    // a chest that already holds two items leaves five.
                    System.Collections.Generic.List<protosave.MyItem> val = obj.chestContent;
                    var oldVal = val;
                    if(val == null) val = new System.Collections.Generic.List<protosave.MyItem>();
                    // The field number is captured so the loop below keeps taking headers only
                    // while they repeat this same field. A different number ends the loop and
                    // falls to the outer switch on its next pass.
                    int argIndex = source.FieldNumber;
                    do {
                        // Each element is framed on its own: StartSubItem limits reading to that
                        // element's length so Read(MyItem) ends exactly at its last byte, and
                        // EndSubItem restores the outer limit.
                        var tok = ProtoBuf.ProtoReader.StartSubItem(source);
                        // Passing null builds a fresh item for every element instead of merging
                        // into a previous one.
                        val.Add(Read((protosave.MyItem)null, source));
                        ProtoBuf.ProtoReader.EndSubItem(tok, source);
                    } while (source.TryReadFieldHeader(argIndex));
                    // The property is written back only when a new list was created. An existing
                    // list has already been filled in place.
                    if (((object)oldVal) != ((object)val)) obj.chestContent = val;
                    }
                    continue;
                default:
                    if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.MyChest(), source);}
                    // Unknown field numbers are skipped rather than rejected, so input with extra
                    // fields still loads. The skipped values are not kept and are absent if the
                    // object is written again.
                    source.SkipField();
                    continue;
            }
        // An empty body, which Write produces for a chest with id 0, not looted and no items,
        // still yields a new chest here, so this method never returns null.
        if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.MyChest(), source);}
        return obj;
    }
    /// <summary>
    /// Writes one current-quest entry. Four scalars go at fields 1 to 4, then the integer list
    /// questObjectiveAccomplishedId at field 5 and the flag list questObjectiveAccomplishedActive
    /// at field 6, both as repeated varints.
    /// </summary>
    static void Write(protosave.MyCurrentQuests obj, ProtoBuf.ProtoWriter dest)
    {
        if ((object)obj.GetType() != (object)typeof(protosave.MyCurrentQuests)) ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(protosave.MyCurrentQuests), obj.GetType());
        {
            // questSceneLevel and questName use the same numbers, 1 and 2, as in MyQuestCompleted,
            // so the first two fields of either record are laid out alike.
            int val = obj.questSceneLevel;
            if (val != default(int))
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.Variant, dest);
                ProtoBuf.ProtoWriter.WriteInt32(val, dest);
            }
        }
        {
            // questName is an int, written as varint field 2. A value of 7 gives the bytes 10 07.
            int val = obj.questName;
            if (val != default(int))
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(2, ProtoBuf.WireType.Variant, dest);
                ProtoBuf.ProtoWriter.WriteInt32(val, dest);
            }
        }
        {
            int val = obj.questObjectiveAccomplished;
            if (val != default(int))
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(3, ProtoBuf.WireType.Variant, dest);
                ProtoBuf.ProtoWriter.WriteInt32(val, dest);
            }
        }
        {
            // isNull is stored like any other bool and written only when true, as field 4. It does
            // not stop the rest of the record from being written.
            bool val = obj.isNull;
            if (val)
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(4, ProtoBuf.WireType.Variant, dest);
                ProtoBuf.ProtoWriter.WriteBoolean(val, dest);
            }
        }
        {
            // Integers here are written unpacked, each element with its own header 0x28, so [3, 7]
            // becomes 28 03 28 07 rather than one packed block.
            System.Collections.Generic.List<int> val = obj.questObjectiveAccomplishedId;
            if (val != null)
            {
            foreach (int elem in (System.Collections.Generic.List<int>)val)
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(5, ProtoBuf.WireType.Variant, dest);
                ProtoBuf.ProtoWriter.WriteInt32(elem, dest);
            }}
        }
        {
            System.Collections.Generic.List<bool> val = obj.questObjectiveAccomplishedActive;
            if (val != null)
            {
            // Flags go out one per header with tag 0x30. Unlike the single bool fields, a false
            // element is still written, as 0x00, so the list keeps its length and order: [true,
            // false] becomes 30 01 30 00.
            foreach (bool elem in (System.Collections.Generic.List<bool>)val)
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(6, ProtoBuf.WireType.Variant, dest);
                ProtoBuf.ProtoWriter.WriteBoolean(elem, dest);
            }}
        }
    }
    /// <summary>
    /// Reads one current-quest entry, merging into obj when given. Scalars at 1 to 4 are
    /// overwritten when present, and the two lists at 5 and 6 are appended to.
    /// </summary>
    static protosave.MyCurrentQuests Read(protosave.MyCurrentQuests obj, ProtoBuf.ProtoReader source)
    {
        int num;
        while ((num = source.ReadFieldHeader()) > 0)
            switch (num)
            {
                case 1:
                    if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.MyCurrentQuests(), source);}
                    obj.questSceneLevel = source.ReadInt32();
                    continue;
                case 2:
                    if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.MyCurrentQuests(), source);}
                    obj.questName = source.ReadInt32();
                    continue;
                case 3:
                    if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.MyCurrentQuests(), source);}
                    obj.questObjectiveAccomplished = source.ReadInt32();
                    continue;
                case 4:
                    if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.MyCurrentQuests(), source);}
                    obj.isNull = source.ReadBoolean();
                    continue;
                case 5:
                    if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.MyCurrentQuests(), source);}
                    {
                    System.Collections.Generic.List<int> val = obj.questObjectiveAccomplishedId;
                    var oldVal = val;
                    if(val == null) val = new System.Collections.Generic.List<int>();
                    // Both encodings of a repeated integer are accepted. A varint wire type means
                    // one value per header, the layout Write produces. Wire type String means a
                    // packed block holding many values behind one length prefix.
                    if(source.WireType != ProtoBuf.WireType.String)
                    {
                        int argIndex = source.FieldNumber;
                        do {
                            // One varint is read per header, and TryReadFieldHeader keeps the loop
                            // going across consecutive field-5 headers.
                            val.Add(source.ReadInt32());
                        } while (source.TryReadFieldHeader(argIndex));
                    } else
                    {
                        // Take the packed block 2A 02 03 07: the tag of field 5 with wire type
                        // String, length 2, then 3 and 7. The sub-item limits reading to two
                        // bytes, and HasSubValue stays true until both values have been added.
                        var tok = ProtoBuf.ProtoReader.StartSubItem(source);
                        while (ProtoBuf.ProtoReader.HasSubValue(ProtoBuf.WireType.Variant, source)) val.Add(source.ReadInt32());
                        ProtoBuf.ProtoReader.EndSubItem(tok, source);
                    }
                    if (((object)oldVal) != ((object)val)) obj.questObjectiveAccomplishedId = val;
                    }
                    continue;
                case 6:
                    if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.MyCurrentQuests(), source);}
                    {
                    System.Collections.Generic.List<bool> val = obj.questObjectiveAccomplishedActive;
                    var oldVal = val;
                    if(val == null) val = new System.Collections.Generic.List<bool>();
                    // The flag list accepts the same two layouts. Packed as 32 03 01 00 01, with
                    // 0x32 being field 6 with wire type String, it yields true, false, true.
                    if(source.WireType != ProtoBuf.WireType.String)
                    {
                        int argIndex = source.FieldNumber;
                        do {
                            val.Add(source.ReadBoolean());
                        } while (source.TryReadFieldHeader(argIndex));
                    } else
                    {
                        // The sub-item token keeps HasSubValue from reading past the packed block
                        // into the next field. EndSubItem then restores the outer limit.
                        var tok = ProtoBuf.ProtoReader.StartSubItem(source);
                        while (ProtoBuf.ProtoReader.HasSubValue(ProtoBuf.WireType.Variant, source)) val.Add(source.ReadBoolean());
                        ProtoBuf.ProtoReader.EndSubItem(tok, source);
                    }
                    if (((object)oldVal) != ((object)val)) obj.questObjectiveAccomplishedActive = val;
                    }
                    continue;
                default:
                    if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.MyCurrentQuests(), source);}
                    source.SkipField();
                    continue;
            }
        // An entry with every field omitted still comes back as a new object rather than null, so
        // a list element with an empty body keeps its place.
        if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.MyCurrentQuests(), source);}
        return obj;
    }
    /// <summary>
    /// Writes one item's eight fields in number order. Integers and the bool use varints, while
    /// damageBonif at 5 and currentCooldown at 8 use Fixed32, the four little-endian bytes of the
    /// IEEE single-precision float.
    /// </summary>
    static void Write(protosave.MyItem obj, ProtoBuf.ProtoWriter dest)
    {
        if ((object)obj.GetType() != (object)typeof(protosave.MyItem)) ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(protosave.MyItem), obj.GetType());
        {
            // Item fields follow the omit-on-zero rule, so an item whose eight values are all zero
            // or false has an empty body. As a list element it is still written, as a header
            // followed by length 0.
            int val = obj.itemName;
            if (val != default(int))
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.Variant, dest);
                ProtoBuf.ProtoWriter.WriteInt32(val, dest);
            }
        }
        {
            int val = obj.itemType;
            if (val != default(int))
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(2, ProtoBuf.WireType.Variant, dest);
                ProtoBuf.ProtoWriter.WriteInt32(val, dest);
            }
        }
        {
            int val = obj.itemQuality;
            if (val != default(int))
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(3, ProtoBuf.WireType.Variant, dest);
                ProtoBuf.ProtoWriter.WriteInt32(val, dest);
            }
        }
        {
            int val = obj.itemProcedence;
            if (val != default(int))
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(4, ProtoBuf.WireType.Variant, dest);
                ProtoBuf.ProtoWriter.WriteInt32(val, dest);
            }
        }
        {
            // The float test treats -0.0 as equal to 0, so a negative zero is omitted and reads
            // back as the receiving item's value, while NaN compares unequal and is written. A
            // bonus of 1.5 becomes tag 0x2D, (5 << 3) | 5, then 00 00 C0 3F.
            float val = obj.damageBonif;
            if (val != default(float))
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(5, ProtoBuf.WireType.Fixed32, dest);
                ProtoBuf.ProtoWriter.WriteSingle(val, dest);
            }
        }
        {
            // A quantity of 0 is omitted like every zero int. A quantity of 300 needs two varint
            // bytes, AC 02, after the tag 0x30.
            int val = obj.quantity;
            if (val != default(int))
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(6, ProtoBuf.WireType.Variant, dest);
                ProtoBuf.ProtoWriter.WriteInt32(val, dest);
            }
        }
        {
            // isNull for items is field 7, tag 0x38, present only when true.
            bool val = obj.isNull;
            if (val)
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(7, ProtoBuf.WireType.Variant, dest);
                ProtoBuf.ProtoWriter.WriteBoolean(val, dest);
            }
        }
        {
            // A cooldown of exactly 0 is omitted, so an item with no cooldown spends no bytes on
            // it. Otherwise field 8 with Fixed32 writes tag 0x45 and four bytes.
            float val = obj.currentCooldown;
            if (val != default(float))
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(8, ProtoBuf.WireType.Fixed32, dest);
                ProtoBuf.ProtoWriter.WriteSingle(val, dest);
            }
        }
    }
    /// <summary>
    /// Every item field is a scalar, so each case overwrites one member using the reader that
    /// matches its wire type. Merging into an existing item changes only the fields present in the
    /// input.
    /// </summary>
    static protosave.MyItem Read(protosave.MyItem obj, ProtoBuf.ProtoReader source)
    {
        int num;
        while ((num = source.ReadFieldHeader()) > 0)
            switch (num)
            {
                case 1:
                    if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.MyItem(), source);}
                    obj.itemName = source.ReadInt32();
                    continue;
                case 2:
                    if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.MyItem(), source);}
                    obj.itemType = source.ReadInt32();
                    continue;
                case 3:
                    if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.MyItem(), source);}
                    obj.itemQuality = source.ReadInt32();
                    continue;
                case 4:
                    if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.MyItem(), source);}
                    obj.itemProcedence = source.ReadInt32();
                    continue;
                case 5:
                    if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.MyItem(), source);}
                    // ReadSingle pairs with WriteSingle for the Fixed32 fields. The number in each
                    // case must stay equal to the one in Write(MyItem), or values land in the
                    // wrong members without any error from this code.
                    obj.damageBonif = source.ReadSingle();
                    continue;
                case 6:
                    if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.MyItem(), source);}
                    obj.quantity = source.ReadInt32();
                    continue;
                case 7:
                    if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.MyItem(), source);}
                    obj.isNull = source.ReadBoolean();
                    continue;
                case 8:
                    if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.MyItem(), source);}
                    obj.currentCooldown = source.ReadSingle();
                    continue;
                default:
                    if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.MyItem(), source);}
                    source.SkipField();
                    continue;
            }
        if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.MyItem(), source);}
        return obj;
    }
    /// <summary>
    /// Writes a loot record: lootName as a UTF-8 string at field 1, each lootItems entry as a
    /// sub-item at field 2, position as one nested MyVector3 at field 3 and lootQuality as a varint
    /// at field 4.
    /// </summary>
    static void Write(protosave.MyLoot obj, ProtoBuf.ProtoWriter dest)
    {
        if ((object)obj.GetType() != (object)typeof(protosave.MyLoot)) ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(protosave.MyLoot), obj.GetType());
        {
            string val = obj.lootName;
            // Only null is skipped for strings. An empty name is still written, as 0A 00, and
            // reads back as an empty string.
            if (val != null)
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.String, dest);
                ProtoBuf.ProtoWriter.WriteString(val, dest);
            }
        }
        {
            System.Collections.Generic.List<protosave.MyItem> val = obj.lootItems;
            if (val != null)
            {
            foreach (protosave.MyItem elem in (System.Collections.Generic.List<protosave.MyItem>)val)
            {
                // Items under field 2 carry tag 0x12 and use the same per-element framing as a
                // chest's contents.
                ProtoBuf.ProtoWriter.WriteFieldHeader(2, ProtoBuf.WireType.String, dest);
                var tok = ProtoBuf.ProtoWriter.StartSubItem(elem, dest);
                Write(elem, dest);
                ProtoBuf.ProtoWriter.EndSubItem(tok, dest);
            }}
        }
        {
            protosave.MyVector3 val = obj.position;
            // The position is one nested message with header 0x1A. A vector whose three components
            // are all zero is written as 1A 00, an empty sub-item that Read still turns into a
            // MyVector3, so on the wire a zero position differs from a null one.
            if (val != null)
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(3, ProtoBuf.WireType.String, dest);
                var tok = ProtoBuf.ProtoWriter.StartSubItem(val, dest);
                Write(val, dest);
                ProtoBuf.ProtoWriter.EndSubItem(tok, dest);
            }
        }
        {
            int val = obj.lootQuality;
            if (val != default(int))
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(4, ProtoBuf.WireType.Variant, dest);
                ProtoBuf.ProtoWriter.WriteInt32(val, dest);
            }
        }
    }
    /// <summary>
    /// Reads a loot record, merging into obj when given. The nested list and vector are read
    /// through their own Read overloads, each bounded by its sub-item length.
    /// </summary>
    static protosave.MyLoot Read(protosave.MyLoot obj, ProtoBuf.ProtoReader source)
    {
        int num;
        while ((num = source.ReadFieldHeader()) > 0)
            switch (num)
            {
                case 1:
                    if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.MyLoot(), source);}
                    {
                    string tmp = source.ReadString();
                    // The member is assigned only for a non-null result; otherwise the existing
                    // lootName is left as it was.
                    if (tmp != null) obj.lootName = tmp;
                    }
                    continue;
                case 2:
                    if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.MyLoot(), source);}
                    {
                    System.Collections.Generic.List<protosave.MyItem> val = obj.lootItems;
                    var oldVal = val;
                    if(val == null) val = new System.Collections.Generic.List<protosave.MyItem>();
                    int argIndex = source.FieldNumber;
                    do {
                        var tok = ProtoBuf.ProtoReader.StartSubItem(source);
                        val.Add(Read((protosave.MyItem)null, source));
                        ProtoBuf.ProtoReader.EndSubItem(tok, source);
                    } while (source.TryReadFieldHeader(argIndex));
                    if (((object)oldVal) != ((object)val)) obj.lootItems = val;
                    }
                    continue;
                case 3:
                    if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.MyLoot(), source);}
                    {
                    // The current position is passed in, so a stored vector is merged into the
                    // existing MyVector3 in place, and components omitted because they were zero
                    // keep their earlier values. If the object holds (5, 2, 0) and the stored
                    // vector was (0, 4, 0), only y is present and the result is (5, 4, 0).
                    protosave.MyVector3 val = obj.position;
                    var tok = ProtoBuf.ProtoReader.StartSubItem(source);
                    protosave.MyVector3 tmp = Read(val, source);
                    ProtoBuf.ProtoReader.EndSubItem(tok, source);
                    // Read returns the instance it was given or a new one, never null, so this
                    // assignment always runs. It changes the member only when position was null
                    // before.
                    if (tmp != null) obj.position = tmp;
                    }
                    continue;
                case 4:
                    if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.MyLoot(), source);}
                    obj.lootQuality = source.ReadInt32();
                    continue;
                default:
                    if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.MyLoot(), source);}
                    source.SkipField();
                    continue;
            }
        if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.MyLoot(), source);}
        return obj;
    }
    /// <summary>
    /// Writes an NPC record. Field 1 is name as a string, 2 is currentConversation as a varint and
    /// 3 is canTalk when true; npcPos and npcRot follow as nested sub-items at 4 and 5.
    /// </summary>
    static void Write(protosave.MyNPCInfo obj, ProtoBuf.ProtoWriter dest)
    {
        if ((object)obj.GetType() != (object)typeof(protosave.MyNPCInfo)) ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(protosave.MyNPCInfo), obj.GetType());
        {
            string val = obj.name;
            if (val != null)
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.String, dest);
                ProtoBuf.ProtoWriter.WriteString(val, dest);
            }
        }
        {
            // A currentConversation of 0 is omitted, so when reading into an existing record a
            // stored 0 does not overwrite a non-zero value.
            int val = obj.currentConversation;
            if (val != default(int))
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(2, ProtoBuf.WireType.Variant, dest);
                ProtoBuf.ProtoWriter.WriteInt32(val, dest);
            }
        }
        {
            bool val = obj.canTalk;
            if (val)
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(3, ProtoBuf.WireType.Variant, dest);
                ProtoBuf.ProtoWriter.WriteBoolean(val, dest);
            }
        }
        {
            protosave.MyVector3 val = obj.npcPos;
            if (val != null)
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(4, ProtoBuf.WireType.String, dest);
                var tok = ProtoBuf.ProtoWriter.StartSubItem(val, dest);
                Write(val, dest);
                ProtoBuf.ProtoWriter.EndSubItem(tok, dest);
            }
        }
        {
            // npcRot goes through Write(MyQuaternion). A rotation with x, y and z zero and w equal
            // to 1 has a five-byte body, tag 0x25 then 00 00 80 3F, and is preceded by 2A 05.
            protosave.MyQuaternion val = obj.npcRot;
            if (val != null)
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(5, ProtoBuf.WireType.String, dest);
                var tok = ProtoBuf.ProtoWriter.StartSubItem(val, dest);
                Write(val, dest);
                ProtoBuf.ProtoWriter.EndSubItem(tok, dest);
            }
        }
    }
    /// <summary>
    /// Reads an NPC record, merging into obj when given. Fields 4 and 5 hand the existing vector
    /// and quaternion to their readers, so those are updated in place.
    /// </summary>
    static protosave.MyNPCInfo Read(protosave.MyNPCInfo obj, ProtoBuf.ProtoReader source)
    {
        int num;
        while ((num = source.ReadFieldHeader()) > 0)
            switch (num)
            {
                case 1:
                    if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.MyNPCInfo(), source);}
                    {
                    string tmp = source.ReadString();
                    if (tmp != null) obj.name = tmp;
                    }
                    continue;
                case 2:
                    if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.MyNPCInfo(), source);}
                    obj.currentConversation = source.ReadInt32();
                    continue;
                case 3:
                    if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.MyNPCInfo(), source);}
                    // canTalk is set only when field 3 is present. Because Write leaves out false,
                    // a stored false does not clear a true already on a reused record.
                    obj.canTalk = source.ReadBoolean();
                    continue;
                case 4:
                    if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.MyNPCInfo(), source);}
                    {
                    protosave.MyVector3 val = obj.npcPos;
                    var tok = ProtoBuf.ProtoReader.StartSubItem(source);
                    protosave.MyVector3 tmp = Read(val, source);
                    ProtoBuf.ProtoReader.EndSubItem(tok, source);
                    if (tmp != null) obj.npcPos = tmp;
                    }
                    continue;
                case 5:
                    if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.MyNPCInfo(), source);}
                    {
                    // The rotation merges like the position: an existing MyQuaternion takes only
                    // the components that were non-zero when written.
                    protosave.MyQuaternion val = obj.npcRot;
                    var tok = ProtoBuf.ProtoReader.StartSubItem(source);
                    protosave.MyQuaternion tmp = Read(val, source);
                    ProtoBuf.ProtoReader.EndSubItem(tok, source);
                    if (tmp != null) obj.npcRot = tmp;
                    }
                    continue;
                default:
                    if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.MyNPCInfo(), source);}
                    source.SkipField();
                    continue;
            }
        if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.MyNPCInfo(), source);}
        return obj;
    }
    /// <summary>
    /// Writes the four components as Fixed32 fields 1 to 4, tags 0x0D, 0x15, 0x1D and 0x25. Each
    /// present component costs five bytes, so a body is between 0 and 20 bytes.
    /// </summary>
    static void Write(protosave.MyQuaternion obj, ProtoBuf.ProtoWriter dest)
    {
        if ((object)obj.GetType() != (object)typeof(protosave.MyQuaternion)) ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(protosave.MyQuaternion), obj.GetType());
        {
            float val = obj.x;
            if (val != default(float))
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.Fixed32, dest);
                ProtoBuf.ProtoWriter.WriteSingle(val, dest);
            }
        }
        {
            float val = obj.y;
            if (val != default(float))
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(2, ProtoBuf.WireType.Fixed32, dest);
                ProtoBuf.ProtoWriter.WriteSingle(val, dest);
            }
        }
        {
            float val = obj.z;
            if (val != default(float))
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(3, ProtoBuf.WireType.Fixed32, dest);
                ProtoBuf.ProtoWriter.WriteSingle(val, dest);
            }
        }
        {
            float val = obj.w;
            if (val != default(float))
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(4, ProtoBuf.WireType.Fixed32, dest);
                ProtoBuf.ProtoWriter.WriteSingle(val, dest);
            }
        }
    }
    /// <summary>
    /// Components may arrive in any order. Input holding only field 4 yields a quaternion whose x,
    /// y and z are whatever the new or passed-in instance already had.
    /// </summary>
    static protosave.MyQuaternion Read(protosave.MyQuaternion obj, ProtoBuf.ProtoReader source)
    {
        int num;
        while ((num = source.ReadFieldHeader()) > 0)
            switch (num)
            {
                case 1:
                    if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.MyQuaternion(), source);}
                    obj.x = source.ReadSingle();
                    continue;
                case 2:
                    if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.MyQuaternion(), source);}
                    obj.y = source.ReadSingle();
                    continue;
                case 3:
                    if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.MyQuaternion(), source);}
                    obj.z = source.ReadSingle();
                    continue;
                case 4:
                    if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.MyQuaternion(), source);}
                    obj.w = source.ReadSingle();
                    continue;
                default:
                    if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.MyQuaternion(), source);}
                    source.SkipField();
                    continue;
            }
        if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.MyQuaternion(), source);}
        return obj;
    }
    /// <summary>
    /// Writes two varint fields, questSceneLevel at 1 and questName at 2. A record with both values
    /// zero has an empty body, yet inside SaveData's list it still becomes one entry, because the
    /// element header and a zero length are written regardless.
    /// </summary>
    static void Write(protosave.MyQuestCompleted obj, ProtoBuf.ProtoWriter dest)
    {
        if ((object)obj.GetType() != (object)typeof(protosave.MyQuestCompleted)) ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(protosave.MyQuestCompleted), obj.GetType());
        {
            int val = obj.questSceneLevel;
            if (val != default(int))
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.Variant, dest);
                ProtoBuf.ProtoWriter.WriteInt32(val, dest);
            }
        }
        {
            int val = obj.questName;
            if (val != default(int))
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(2, ProtoBuf.WireType.Variant, dest);
                ProtoBuf.ProtoWriter.WriteInt32(val, dest);
            }
        }
    }
    /// <summary>
    /// Reads the two fields into obj or a new record; with no fields present it still returns an
    /// object.
    /// </summary>
    static protosave.MyQuestCompleted Read(protosave.MyQuestCompleted obj, ProtoBuf.ProtoReader source)
    {
        int num;
        while ((num = source.ReadFieldHeader()) > 0)
            switch (num)
            {
                case 1:
                    if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.MyQuestCompleted(), source);}
                    obj.questSceneLevel = source.ReadInt32();
                    continue;
                case 2:
                    if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.MyQuestCompleted(), source);}
                    obj.questName = source.ReadInt32();
                    continue;
                default:
                    if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.MyQuestCompleted(), source);}
                    source.SkipField();
                    continue;
            }
        if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.MyQuestCompleted(), source);}
        return obj;
    }
    /// <summary>
    /// Writes x, y and z as Fixed32 fields 1 to 3 with tags 0x0D, 0x15 and 0x1D. The vector (1, 0,
    /// 0) becomes 0D 00 00 80 3F with nothing for y and z.
    /// </summary>
    static void Write(protosave.MyVector3 obj, ProtoBuf.ProtoWriter dest)
    {
        if ((object)obj.GetType() != (object)typeof(protosave.MyVector3)) ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(protosave.MyVector3), obj.GetType());
        {
            float val = obj.x;
            if (val != default(float))
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.Fixed32, dest);
                ProtoBuf.ProtoWriter.WriteSingle(val, dest);
            }
        }
        {
            float val = obj.y;
            if (val != default(float))
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(2, ProtoBuf.WireType.Fixed32, dest);
                ProtoBuf.ProtoWriter.WriteSingle(val, dest);
            }
        }
        {
            float val = obj.z;
            if (val != default(float))
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(3, ProtoBuf.WireType.Fixed32, dest);
                ProtoBuf.ProtoWriter.WriteSingle(val, dest);
            }
        }
    }
    /// <summary>
    /// Serves both single positions, where the caller passes the existing vector to merge into, and
    /// checkpoint lists, where it gets null and builds a fresh vector each time.
    /// </summary>
    static protosave.MyVector3 Read(protosave.MyVector3 obj, ProtoBuf.ProtoReader source)
    {
        int num;
        while ((num = source.ReadFieldHeader()) > 0)
            switch (num)
            {
                case 1:
                    if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.MyVector3(), source);}
                    obj.x = source.ReadSingle();
                    continue;
                case 2:
                    if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.MyVector3(), source);}
                    obj.y = source.ReadSingle();
                    continue;
                case 3:
                    if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.MyVector3(), source);}
                    obj.z = source.ReadSingle();
                    continue;
                default:
                    if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.MyVector3(), source);}
                    source.SkipField();
                    continue;
            }
        if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.MyVector3(), source);}
        return obj;
    }
    /// <summary>
    /// Writes name and requiredPoints as varints at fields 1 and 2. name is an int here, unlike the
    /// string name of MyNPCInfo and SaveData, so field 1 uses wire type Variant with tag 0x08.
    /// </summary>
    static void Write(protosave.PendingSpell obj, ProtoBuf.ProtoWriter dest)
    {
        if ((object)obj.GetType() != (object)typeof(protosave.PendingSpell)) ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(protosave.PendingSpell), obj.GetType());
        {
            int val = obj.name;
            if (val != default(int))
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.Variant, dest);
                ProtoBuf.ProtoWriter.WriteInt32(val, dest);
            }
        }
        {
            int val = obj.requiredPoints;
            if (val != default(int))
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(2, ProtoBuf.WireType.Variant, dest);
                ProtoBuf.ProtoWriter.WriteInt32(val, dest);
            }
        }
    }
    /// <summary>
    /// Reads the two varints. If requiredPoints appears more than once, the last value is kept.
    /// </summary>
    static protosave.PendingSpell Read(protosave.PendingSpell obj, ProtoBuf.ProtoReader source)
    {
        int num;
        while ((num = source.ReadFieldHeader()) > 0)
            switch (num)
            {
                case 1:
                    if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.PendingSpell(), source);}
                    obj.name = source.ReadInt32();
                    continue;
                case 2:
                    if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.PendingSpell(), source);}
                    obj.requiredPoints = source.ReadInt32();
                    continue;
                default:
                    if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.PendingSpell(), source);}
                    source.SkipField();
                    continue;
            }
        if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.PendingSpell(), source);}
        return obj;
    }
    /// <summary>
    /// Writes enemyType and enemyId as varints at fields 1 and 2. For enemyType 2 and enemyId 14
    /// the body is 08 02 10 0E, four bytes.
    /// </summary>
    static void Write(protosave.PermanentEnemyKilled obj, ProtoBuf.ProtoWriter dest)
    {
        if ((object)obj.GetType() != (object)typeof(protosave.PermanentEnemyKilled)) ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(protosave.PermanentEnemyKilled), obj.GetType());
        {
            int val = obj.enemyType;
            if (val != default(int))
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.Variant, dest);
                ProtoBuf.ProtoWriter.WriteInt32(val, dest);
            }
        }
        {
            int val = obj.enemyId;
            if (val != default(int))
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(2, ProtoBuf.WireType.Variant, dest);
                ProtoBuf.ProtoWriter.WriteInt32(val, dest);
            }
        }
    }
    /// <summary>
    /// Reads the two fields. SceneWorld's list reader calls this with null, so every kill record
    /// becomes a separate new object.
    /// </summary>
    static protosave.PermanentEnemyKilled Read(protosave.PermanentEnemyKilled obj, ProtoBuf.ProtoReader source)
    {
        int num;
        while ((num = source.ReadFieldHeader()) > 0)
            switch (num)
            {
                case 1:
                    if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.PermanentEnemyKilled(), source);}
                    obj.enemyType = source.ReadInt32();
                    continue;
                case 2:
                    if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.PermanentEnemyKilled(), source);}
                    obj.enemyId = source.ReadInt32();
                    continue;
                default:
                    if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.PermanentEnemyKilled(), source);}
                    source.SkipField();
                    continue;
            }
        if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.PermanentEnemyKilled(), source);}
        return obj;
    }
    /// <summary>
    /// Writes the root record, field numbers 1 to 38, mixing scalars, strings, lists of items,
    /// quests and spells, and five nested SceneWorld records. Numbers from 16 up need a two-byte
    /// tag: field 17 with wire type String encodes (17 &lt;&lt; 3) | 2 = 138 as 8A 01.
    /// </summary>
    static void Write(protosave.SaveData obj, ProtoBuf.ProtoWriter dest)
    {
        if ((object)obj.GetType() != (object)typeof(protosave.SaveData)) ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(protosave.SaveData), obj.GetType());
        {
            int val = obj.currentLevel;
            if (val != default(int))
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.Variant, dest);
                ProtoBuf.ProtoWriter.WriteInt32(val, dest);
            }
        }
        {
            string val = obj.name;
            if (val != null)
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(2, ProtoBuf.WireType.String, dest);
                ProtoBuf.ProtoWriter.WriteString(val, dest);
            }
        }
        {
            // experience is a Fixed32 float while level is a varint int. Changing a member's C#
            // type means changing both its wire type here and its reader in Read(SaveData).
            float val = obj.experience;
            if (val != default(float))
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(3, ProtoBuf.WireType.Fixed32, dest);
                ProtoBuf.ProtoWriter.WriteSingle(val, dest);
            }
        }
        {
            int val = obj.level;
            if (val != default(int))
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(4, ProtoBuf.WireType.Variant, dest);
                ProtoBuf.ProtoWriter.WriteInt32(val, dest);
            }
        }
        {
            int val = obj.skillPoints;
            if (val != default(int))
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(5, ProtoBuf.WireType.Variant, dest);
                ProtoBuf.ProtoWriter.WriteInt32(val, dest);
            }
        }
        {
            bool val = obj.fastDeactivateTraps;
            if (val)
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(6, ProtoBuf.WireType.Variant, dest);
                ProtoBuf.ProtoWriter.WriteBoolean(val, dest);
            }
        }
        {
            // maxHealth and health are written independently. A health of exactly 0 is omitted and
            // reads back as the receiving object's value, which need not be 0.
            float val = obj.maxHealth;
            if (val != default(float))
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(7, ProtoBuf.WireType.Fixed32, dest);
                ProtoBuf.ProtoWriter.WriteSingle(val, dest);
            }
        }
        {
            float val = obj.health;
            if (val != default(float))
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(8, ProtoBuf.WireType.Fixed32, dest);
                ProtoBuf.ProtoWriter.WriteSingle(val, dest);
            }
        }
        {
            int val = obj.strength;
            if (val != default(int))
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(9, ProtoBuf.WireType.Variant, dest);
                ProtoBuf.ProtoWriter.WriteInt32(val, dest);
            }
        }
        {
            int val = obj.dexterity;
            if (val != default(int))
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(10, ProtoBuf.WireType.Variant, dest);
                ProtoBuf.ProtoWriter.WriteInt32(val, dest);
            }
        }
        {
            int val = obj.resistance;
            if (val != default(int))
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(11, ProtoBuf.WireType.Variant, dest);
                ProtoBuf.ProtoWriter.WriteInt32(val, dest);
            }
        }
        {
            int val = obj.curseResistance;
            if (val != default(int))
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(12, ProtoBuf.WireType.Variant, dest);
                ProtoBuf.ProtoWriter.WriteInt32(val, dest);
            }
        }
        {
            int val = obj.color;
            if (val != default(int))
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(13, ProtoBuf.WireType.Variant, dest);
                ProtoBuf.ProtoWriter.WriteInt32(val, dest);
            }
        }
        {
            int val = obj.currentQuest;
            if (val != default(int))
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(14, ProtoBuf.WireType.Variant, dest);
                ProtoBuf.ProtoWriter.WriteInt32(val, dest);
            }
        }
        {
            // Each quest is a separate sub-item under field 15, tag 0x7A. The element count
            // survives because every element writes its header, even when its body is empty.
            System.Collections.Generic.List<protosave.MyCurrentQuests> val = obj.currentQuests;
            if (val != null)
            {
            foreach (protosave.MyCurrentQuests elem in (System.Collections.Generic.List<protosave.MyCurrentQuests>)val)
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(15, ProtoBuf.WireType.String, dest);
                var tok = ProtoBuf.ProtoWriter.StartSubItem(elem, dest);
                Write(elem, dest);
                ProtoBuf.ProtoWriter.EndSubItem(tok, dest);
            }}
        }
        {
            System.Collections.Generic.List<protosave.MyQuestCompleted> val = obj.questCompleted;
            if (val != null)
            {
            foreach (protosave.MyQuestCompleted elem in (System.Collections.Generic.List<protosave.MyQuestCompleted>)val)
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(16, ProtoBuf.WireType.String, dest);
                var tok = ProtoBuf.ProtoWriter.StartSubItem(elem, dest);
                Write(elem, dest);
                ProtoBuf.ProtoWriter.EndSubItem(tok, dest);
            }}
        }
        {
            // mainWeapon and offhandWeapon are single optional items at fields 17 and 18. A null
            // weapon writes nothing, and on read the slot keeps whatever the receiving object
            // holds.
            protosave.MyItem val = obj.mainWeapon;
            if (val != null)
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(17, ProtoBuf.WireType.String, dest);
                var tok = ProtoBuf.ProtoWriter.StartSubItem(val, dest);
                Write(val, dest);
                ProtoBuf.ProtoWriter.EndSubItem(tok, dest);
            }
        }
        {
            protosave.MyItem val = obj.offhandWeapon;
            if (val != null)
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(18, ProtoBuf.WireType.String, dest);
                var tok = ProtoBuf.ProtoWriter.StartSubItem(val, dest);
                Write(val, dest);
                ProtoBuf.ProtoWriter.EndSubItem(tok, dest);
            }
        }
        {
            // Five item lists, fields 19 to 23, plus bottomSlots at 31, share one layout. Nothing
            // links elements across lists, so an item referenced from two lists is written twice
            // and read back as two separate objects.
            System.Collections.Generic.List<protosave.MyItem> val = obj.currentSpells;
            if (val != null)
            {
            foreach (protosave.MyItem elem in (System.Collections.Generic.List<protosave.MyItem>)val)
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(19, ProtoBuf.WireType.String, dest);
                var tok = ProtoBuf.ProtoWriter.StartSubItem(elem, dest);
                Write(elem, dest);
                ProtoBuf.ProtoWriter.EndSubItem(tok, dest);
            }}
        }
        {
            System.Collections.Generic.List<protosave.MyItem> val = obj.currentWeapons;
            if (val != null)
            {
            foreach (protosave.MyItem elem in (System.Collections.Generic.List<protosave.MyItem>)val)
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(20, ProtoBuf.WireType.String, dest);
                var tok = ProtoBuf.ProtoWriter.StartSubItem(elem, dest);
                Write(elem, dest);
                ProtoBuf.ProtoWriter.EndSubItem(tok, dest);
            }}
        }
        {
            System.Collections.Generic.List<protosave.MyItem> val = obj.currentItems;
            if (val != null)
            {
            foreach (protosave.MyItem elem in (System.Collections.Generic.List<protosave.MyItem>)val)
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(21, ProtoBuf.WireType.String, dest);
                var tok = ProtoBuf.ProtoWriter.StartSubItem(elem, dest);
                Write(elem, dest);
                ProtoBuf.ProtoWriter.EndSubItem(tok, dest);
            }}
        }
        {
            System.Collections.Generic.List<protosave.MyItem> val = obj.inventoryList;
            if (val != null)
            {
            foreach (protosave.MyItem elem in (System.Collections.Generic.List<protosave.MyItem>)val)
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(22, ProtoBuf.WireType.String, dest);
                var tok = ProtoBuf.ProtoWriter.StartSubItem(elem, dest);
                Write(elem, dest);
                ProtoBuf.ProtoWriter.EndSubItem(tok, dest);
            }}
        }
        {
            System.Collections.Generic.List<protosave.MyItem> val = obj.weaponsList;
            if (val != null)
            {
            foreach (protosave.MyItem elem in (System.Collections.Generic.List<protosave.MyItem>)val)
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(23, ProtoBuf.WireType.String, dest);
                var tok = ProtoBuf.ProtoWriter.StartSubItem(elem, dest);
                Write(elem, dest);
                ProtoBuf.ProtoWriter.EndSubItem(tok, dest);
            }}
        }
        {
            int val = obj.totalEnemiesKilled;
            if (val != default(int))
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(24, ProtoBuf.WireType.Variant, dest);
                ProtoBuf.ProtoWriter.WriteInt32(val, dest);
            }
        }
        {
            int val = obj.lastLevelStrengthUp;
            if (val != default(int))
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(25, ProtoBuf.WireType.Variant, dest);
                ProtoBuf.ProtoWriter.WriteInt32(val, dest);
            }
        }
        {
            int val = obj.lastLevelResistanceUp;
            if (val != default(int))
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(26, ProtoBuf.WireType.Variant, dest);
                ProtoBuf.ProtoWriter.WriteInt32(val, dest);
            }
        }
        {
            int val = obj.lastLevelDexterityUp;
            if (val != default(int))
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(27, ProtoBuf.WireType.Variant, dest);
                ProtoBuf.ProtoWriter.WriteInt32(val, dest);
            }
        }
        {
            // The status flags poisoned, cursed and ice at 28 to 30 follow the single bool rule:
            // only true is written. Each uses a two-byte tag, such as E0 01 for field 28, followed
            // by 01.
            bool val = obj.poisoned;
            if (val)
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(28, ProtoBuf.WireType.Variant, dest);
                ProtoBuf.ProtoWriter.WriteBoolean(val, dest);
            }
        }
        {
            bool val = obj.cursed;
            if (val)
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(29, ProtoBuf.WireType.Variant, dest);
                ProtoBuf.ProtoWriter.WriteBoolean(val, dest);
            }
        }
        {
            bool val = obj.ice;
            if (val)
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(30, ProtoBuf.WireType.Variant, dest);
                ProtoBuf.ProtoWriter.WriteBoolean(val, dest);
            }
        }
        {
            System.Collections.Generic.List<protosave.MyItem> val = obj.bottomSlots;
            if (val != null)
            {
            foreach (protosave.MyItem elem in (System.Collections.Generic.List<protosave.MyItem>)val)
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(31, ProtoBuf.WireType.String, dest);
                var tok = ProtoBuf.ProtoWriter.StartSubItem(elem, dest);
                Write(elem, dest);
                ProtoBuf.ProtoWriter.EndSubItem(tok, dest);
            }}
        }
        {
            // did is written whenever it is non-null, even when empty, as field 32 with tag 82 02.
            string val = obj.did;
            if (val != null)
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(32, ProtoBuf.WireType.String, dest);
                ProtoBuf.ProtoWriter.WriteString(val, dest);
            }
        }
        {
            // The five scenes at fields 33 to 37 are each one optional nested SceneWorld. Every
            // scene, with all its lists, sits inside a single length prefix, so Read(SceneWorld)
            // cannot run past it into the next scene.
            protosave.SceneWorld val = obj.world;
            if (val != null)
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(33, ProtoBuf.WireType.String, dest);
                var tok = ProtoBuf.ProtoWriter.StartSubItem(val, dest);
                Write(val, dest);
                ProtoBuf.ProtoWriter.EndSubItem(tok, dest);
            }
        }
        {
            protosave.SceneWorld val = obj.caveScene;
            if (val != null)
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(34, ProtoBuf.WireType.String, dest);
                var tok = ProtoBuf.ProtoWriter.StartSubItem(val, dest);
                Write(val, dest);
                ProtoBuf.ProtoWriter.EndSubItem(tok, dest);
            }
        }
        {
            protosave.SceneWorld val = obj.dungeonScene;
            if (val != null)
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(35, ProtoBuf.WireType.String, dest);
                var tok = ProtoBuf.ProtoWriter.StartSubItem(val, dest);
                Write(val, dest);
                ProtoBuf.ProtoWriter.EndSubItem(tok, dest);
            }
        }
        {
            protosave.SceneWorld val = obj.templeScene;
            if (val != null)
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(36, ProtoBuf.WireType.String, dest);
                var tok = ProtoBuf.ProtoWriter.StartSubItem(val, dest);
                Write(val, dest);
                ProtoBuf.ProtoWriter.EndSubItem(tok, dest);
            }
        }
        {
            protosave.SceneWorld val = obj.finalScene;
            if (val != null)
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(37, ProtoBuf.WireType.String, dest);
                var tok = ProtoBuf.ProtoWriter.StartSubItem(val, dest);
                Write(val, dest);
                ProtoBuf.ProtoWriter.EndSubItem(tok, dest);
            }
        }
        {
            // Pending spells come last at field 38, tag (38 << 3) | 2 = 306, encoded B2 02.
            System.Collections.Generic.List<protosave.PendingSpell> val = obj.pendingSpells;
            if (val != null)
            {
            foreach (protosave.PendingSpell elem in (System.Collections.Generic.List<protosave.PendingSpell>)val)
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(38, ProtoBuf.WireType.String, dest);
                var tok = ProtoBuf.ProtoWriter.StartSubItem(elem, dest);
                Write(elem, dest);
                ProtoBuf.ProtoWriter.EndSubItem(tok, dest);
            }}
        }
    }
    /// <summary>
    /// Mirrors Write(SaveData) case by case. Reading into an existing SaveData merges: scalars
    /// present are replaced, lists are extended and nested records are updated in place. Passing
    /// null starts from a new object.
    /// </summary>
    static protosave.SaveData Read(protosave.SaveData obj, ProtoBuf.ProtoReader source)
    {
        int num;
        while ((num = source.ReadFieldHeader()) > 0)
            switch (num)
            {
                case 1:
                    if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.SaveData(), source);}
                    obj.currentLevel = source.ReadInt32();
                    continue;
                case 2:
                    if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.SaveData(), source);}
                    {
                    string tmp = source.ReadString();
                    if (tmp != null) obj.name = tmp;
                    }
                    continue;
                case 3:
                    if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.SaveData(), source);}
                    obj.experience = source.ReadSingle();
                    continue;
                case 4:
                    if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.SaveData(), source);}
                    obj.level = source.ReadInt32();
                    continue;
                case 5:
                    if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.SaveData(), source);}
                    obj.skillPoints = source.ReadInt32();
                    continue;
                case 6:
                    if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.SaveData(), source);}
                    obj.fastDeactivateTraps = source.ReadBoolean();
                    continue;
                case 7:
                    if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.SaveData(), source);}
                    obj.maxHealth = source.ReadSingle();
                    continue;
                case 8:
                    if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.SaveData(), source);}
                    obj.health = source.ReadSingle();
                    continue;
                case 9:
                    if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.SaveData(), source);}
                    obj.strength = source.ReadInt32();
                    continue;
                case 10:
                    if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.SaveData(), source);}
                    obj.dexterity = source.ReadInt32();
                    continue;
                case 11:
                    if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.SaveData(), source);}
                    obj.resistance = source.ReadInt32();
                    continue;
                case 12:
                    if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.SaveData(), source);}
                    obj.curseResistance = source.ReadInt32();
                    continue;
                case 13:
                    if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.SaveData(), source);}
                    obj.color = source.ReadInt32();
                    continue;
                case 14:
                    if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.SaveData(), source);}
                    obj.currentQuest = source.ReadInt32();
                    continue;
                case 15:
                    if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.SaveData(), source);}
                    {
                    // Quests are appended to currentQuests, so loading the same data twice into
                    // one SaveData without clearing its lists doubles every list.
                    System.Collections.Generic.List<protosave.MyCurrentQuests> val = obj.currentQuests;
                    var oldVal = val;
                    if(val == null) val = new System.Collections.Generic.List<protosave.MyCurrentQuests>();
                    int argIndex = source.FieldNumber;
                    do {
                        var tok = ProtoBuf.ProtoReader.StartSubItem(source);
                        val.Add(Read((protosave.MyCurrentQuests)null, source));
                        ProtoBuf.ProtoReader.EndSubItem(tok, source);
                    } while (source.TryReadFieldHeader(argIndex));
                    if (((object)oldVal) != ((object)val)) obj.currentQuests = val;
                    }
                    continue;
                case 16:
                    if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.SaveData(), source);}
                    {
                    System.Collections.Generic.List<protosave.MyQuestCompleted> val = obj.questCompleted;
                    var oldVal = val;
                    if(val == null) val = new System.Collections.Generic.List<protosave.MyQuestCompleted>();
                    int argIndex = source.FieldNumber;
                    do {
                        var tok = ProtoBuf.ProtoReader.StartSubItem(source);
                        val.Add(Read((protosave.MyQuestCompleted)null, source));
                        ProtoBuf.ProtoReader.EndSubItem(tok, source);
                    } while (source.TryReadFieldHeader(argIndex));
                    if (((object)oldVal) != ((object)val)) obj.questCompleted = val;
                    }
                    continue;
                case 17:
                    if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.SaveData(), source);}
                    {
                    // mainWeapon is merged in place when present, so a weapon read over an
                    // existing one keeps any of its members that were zero when saved.
                    protosave.MyItem val = obj.mainWeapon;
                    var tok = ProtoBuf.ProtoReader.StartSubItem(source);
                    protosave.MyItem tmp = Read(val, source);
                    ProtoBuf.ProtoReader.EndSubItem(tok, source);
                    if (tmp != null) obj.mainWeapon = tmp;
                    }
                    continue;
                case 18:
                    if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.SaveData(), source);}
                    {
                    protosave.MyItem val = obj.offhandWeapon;
                    var tok = ProtoBuf.ProtoReader.StartSubItem(source);
                    protosave.MyItem tmp = Read(val, source);
                    ProtoBuf.ProtoReader.EndSubItem(tok, source);
                    if (tmp != null) obj.offhandWeapon = tmp;
                    }
                    continue;
                case 19:
                    if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.SaveData(), source);}
                    {
                    System.Collections.Generic.List<protosave.MyItem> val = obj.currentSpells;
                    var oldVal = val;
                    if(val == null) val = new System.Collections.Generic.List<protosave.MyItem>();
                    int argIndex = source.FieldNumber;
                    do {
                        var tok = ProtoBuf.ProtoReader.StartSubItem(source);
                        val.Add(Read((protosave.MyItem)null, source));
                        ProtoBuf.ProtoReader.EndSubItem(tok, source);
                    } while (source.TryReadFieldHeader(argIndex));
                    if (((object)oldVal) != ((object)val)) obj.currentSpells = val;
                    }
                    continue;
                case 20:
                    if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.SaveData(), source);}
                    {
                    System.Collections.Generic.List<protosave.MyItem> val = obj.currentWeapons;
                    var oldVal = val;
                    if(val == null) val = new System.Collections.Generic.List<protosave.MyItem>();
                    int argIndex = source.FieldNumber;
                    do {
                        var tok = ProtoBuf.ProtoReader.StartSubItem(source);
                        val.Add(Read((protosave.MyItem)null, source));
                        ProtoBuf.ProtoReader.EndSubItem(tok, source);
                    } while (source.TryReadFieldHeader(argIndex));
                    if (((object)oldVal) != ((object)val)) obj.currentWeapons = val;
                    }
                    continue;
                case 21:
                    if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.SaveData(), source);}
                    {
                    System.Collections.Generic.List<protosave.MyItem> val = obj.currentItems;
                    var oldVal = val;
                    if(val == null) val = new System.Collections.Generic.List<protosave.MyItem>();
                    int argIndex = source.FieldNumber;
                    do {
                        var tok = ProtoBuf.ProtoReader.StartSubItem(source);
                        val.Add(Read((protosave.MyItem)null, source));
                        ProtoBuf.ProtoReader.EndSubItem(tok, source);
                    } while (source.TryReadFieldHeader(argIndex));
                    if (((object)oldVal) != ((object)val)) obj.currentItems = val;
                    }
                    continue;
                case 22:
                    if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.SaveData(), source);}
                    {
                    System.Collections.Generic.List<protosave.MyItem> val = obj.inventoryList;
                    var oldVal = val;
                    if(val == null) val = new System.Collections.Generic.List<protosave.MyItem>();
                    int argIndex = source.FieldNumber;
                    do {
                        var tok = ProtoBuf.ProtoReader.StartSubItem(source);
                        val.Add(Read((protosave.MyItem)null, source));
                        ProtoBuf.ProtoReader.EndSubItem(tok, source);
                    } while (source.TryReadFieldHeader(argIndex));
                    if (((object)oldVal) != ((object)val)) obj.inventoryList = val;
                    }
                    continue;
                case 23:
                    if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.SaveData(), source);}
                    {
                    System.Collections.Generic.List<protosave.MyItem> val = obj.weaponsList;
                    var oldVal = val;
                    if(val == null) val = new System.Collections.Generic.List<protosave.MyItem>();
                    int argIndex = source.FieldNumber;
                    do {
                        var tok = ProtoBuf.ProtoReader.StartSubItem(source);
                        val.Add(Read((protosave.MyItem)null, source));
                        ProtoBuf.ProtoReader.EndSubItem(tok, source);
                    } while (source.TryReadFieldHeader(argIndex));
                    if (((object)oldVal) != ((object)val)) obj.weaponsList = val;
                    }
                    continue;
                case 24:
                    if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.SaveData(), source);}
                    obj.totalEnemiesKilled = source.ReadInt32();
                    continue;
                case 25:
                    if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.SaveData(), source);}
                    obj.lastLevelStrengthUp = source.ReadInt32();
                    continue;
                case 26:
                    if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.SaveData(), source);}
                    obj.lastLevelResistanceUp = source.ReadInt32();
                    continue;
                case 27:
                    if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.SaveData(), source);}
                    obj.lastLevelDexterityUp = source.ReadInt32();
                    continue;
                case 28:
                    if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.SaveData(), source);}
                    obj.poisoned = source.ReadBoolean();
                    continue;
                case 29:
                    if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.SaveData(), source);}
                    obj.cursed = source.ReadBoolean();
                    continue;
                case 30:
                    if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.SaveData(), source);}
                    obj.ice = source.ReadBoolean();
                    continue;
                case 31:
                    if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.SaveData(), source);}
                    {
                    // bottomSlots sits at field 31, apart from the run of item lists at 19 to 23,
                    // and uses the same append and per-element framing.
                    System.Collections.Generic.List<protosave.MyItem> val = obj.bottomSlots;
                    var oldVal = val;
                    if(val == null) val = new System.Collections.Generic.List<protosave.MyItem>();
                    int argIndex = source.FieldNumber;
                    do {
                        var tok = ProtoBuf.ProtoReader.StartSubItem(source);
                        val.Add(Read((protosave.MyItem)null, source));
                        ProtoBuf.ProtoReader.EndSubItem(tok, source);
                    } while (source.TryReadFieldHeader(argIndex));
                    if (((object)oldVal) != ((object)val)) obj.bottomSlots = val;
                    }
                    continue;
                case 32:
                    if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.SaveData(), source);}
                    {
                    string tmp = source.ReadString();
                    if (tmp != null) obj.did = tmp;
                    }
                    continue;
                case 33:
                    if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.SaveData(), source);}
                    {
                    // Each scene is merged into the SceneWorld already set on the object, so its
                    // own lists are appended to rather than replaced.
                    protosave.SceneWorld val = obj.world;
                    var tok = ProtoBuf.ProtoReader.StartSubItem(source);
                    protosave.SceneWorld tmp = Read(val, source);
                    ProtoBuf.ProtoReader.EndSubItem(tok, source);
                    if (tmp != null) obj.world = tmp;
                    }
                    continue;
                case 34:
                    if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.SaveData(), source);}
                    {
                    protosave.SceneWorld val = obj.caveScene;
                    var tok = ProtoBuf.ProtoReader.StartSubItem(source);
                    protosave.SceneWorld tmp = Read(val, source);
                    ProtoBuf.ProtoReader.EndSubItem(tok, source);
                    if (tmp != null) obj.caveScene = tmp;
                    }
                    continue;
                case 35:
                    if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.SaveData(), source);}
                    {
                    protosave.SceneWorld val = obj.dungeonScene;
                    var tok = ProtoBuf.ProtoReader.StartSubItem(source);
                    protosave.SceneWorld tmp = Read(val, source);
                    ProtoBuf.ProtoReader.EndSubItem(tok, source);
                    if (tmp != null) obj.dungeonScene = tmp;
                    }
                    continue;
                case 36:
                    if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.SaveData(), source);}
                    {
                    protosave.SceneWorld val = obj.templeScene;
                    var tok = ProtoBuf.ProtoReader.StartSubItem(source);
                    protosave.SceneWorld tmp = Read(val, source);
                    ProtoBuf.ProtoReader.EndSubItem(tok, source);
                    if (tmp != null) obj.templeScene = tmp;
                    }
                    continue;
                case 37:
                    if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.SaveData(), source);}
                    {
                    protosave.SceneWorld val = obj.finalScene;
                    var tok = ProtoBuf.ProtoReader.StartSubItem(source);
                    protosave.SceneWorld tmp = Read(val, source);
                    ProtoBuf.ProtoReader.EndSubItem(tok, source);
                    if (tmp != null) obj.finalScene = tmp;
                    }
                    continue;
                case 38:
                    if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.SaveData(), source);}
                    {
                    System.Collections.Generic.List<protosave.PendingSpell> val = obj.pendingSpells;
                    var oldVal = val;
                    if(val == null) val = new System.Collections.Generic.List<protosave.PendingSpell>();
                    int argIndex = source.FieldNumber;
                    do {
                        var tok = ProtoBuf.ProtoReader.StartSubItem(source);
                        val.Add(Read((protosave.PendingSpell)null, source));
                        ProtoBuf.ProtoReader.EndSubItem(tok, source);
                    } while (source.TryReadFieldHeader(argIndex));
                    if (((object)oldVal) != ((object)val)) obj.pendingSpells = val;
                    }
                    continue;
                default:
                    if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.SaveData(), source);}
                    source.SkipField();
                    continue;
            }
        // An empty input yields a new SaveData whose members all keep their constructor values.
        if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.SaveData(), source);}
        return obj;
    }
    /// <summary>
    /// Writes one scene. Checkpoint positions and rotations go out as two separate repeated
    /// sub-item fields, and trapDeactivated and eatDeactivated as unpacked varints. NPCs, kills,
    /// loot and chests are sub-item lists, and four single transforms sit at 6 to 9.
    /// </summary>
    static void Write(protosave.SceneWorld obj, ProtoBuf.ProtoWriter dest)
    {
        if ((object)obj.GetType() != (object)typeof(protosave.SceneWorld)) ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(protosave.SceneWorld), obj.GetType());
        {
            System.Collections.Generic.List<protosave.MyVector3> val = obj.checkpointsPos;
            if (val != null)
            {
            foreach (protosave.MyVector3 elem in (System.Collections.Generic.List<protosave.MyVector3>)val)
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.String, dest);
                var tok = ProtoBuf.ProtoWriter.StartSubItem(elem, dest);
                Write(elem, dest);
                ProtoBuf.ProtoWriter.EndSubItem(tok, dest);
            }}
        }
        {
            // Rotations go under field 2, tag 0x12, apart from the positions at field 1, and each
            // list keeps its own order.
            System.Collections.Generic.List<protosave.MyQuaternion> val = obj.checkpointsRot;
            if (val != null)
            {
            foreach (protosave.MyQuaternion elem in (System.Collections.Generic.List<protosave.MyQuaternion>)val)
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(2, ProtoBuf.WireType.String, dest);
                var tok = ProtoBuf.ProtoWriter.StartSubItem(elem, dest);
                Write(elem, dest);
                ProtoBuf.ProtoWriter.EndSubItem(tok, dest);
            }}
        }
        {
            // trapDeactivated is written unpacked with header 0x18 per value, though Read also
            // takes the packed layout. 100 small values cost 200 bytes here, against 102 packed.
            System.Collections.Generic.List<int> val = obj.trapDeactivated;
            if (val != null)
            {
            foreach (int elem in (System.Collections.Generic.List<int>)val)
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(3, ProtoBuf.WireType.Variant, dest);
                ProtoBuf.ProtoWriter.WriteInt32(elem, dest);
            }}
        }
        {
            System.Collections.Generic.List<protosave.MyNPCInfo> val = obj.myNPCInfo;
            if (val != null)
            {
            foreach (protosave.MyNPCInfo elem in (System.Collections.Generic.List<protosave.MyNPCInfo>)val)
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(4, ProtoBuf.WireType.String, dest);
                var tok = ProtoBuf.ProtoWriter.StartSubItem(elem, dest);
                Write(elem, dest);
                ProtoBuf.ProtoWriter.EndSubItem(tok, dest);
            }}
        }
        {
            System.Collections.Generic.List<protosave.PermanentEnemyKilled> val = obj.permanentEnemyKilled;
            if (val != null)
            {
            foreach (protosave.PermanentEnemyKilled elem in (System.Collections.Generic.List<protosave.PermanentEnemyKilled>)val)
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(5, ProtoBuf.WireType.String, dest);
                var tok = ProtoBuf.ProtoWriter.StartSubItem(elem, dest);
                Write(elem, dest);
                ProtoBuf.ProtoWriter.EndSubItem(tok, dest);
            }}
        }
        {
            // The player and last-checkpoint transforms at 6 to 9 are optional single sub-items.
            // Each null one is left out and leaves the reader's current value in place.
            protosave.MyVector3 val = obj.playerTransformPos;
            if (val != null)
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(6, ProtoBuf.WireType.String, dest);
                var tok = ProtoBuf.ProtoWriter.StartSubItem(val, dest);
                Write(val, dest);
                ProtoBuf.ProtoWriter.EndSubItem(tok, dest);
            }
        }
        {
            protosave.MyQuaternion val = obj.playerTransformRot;
            if (val != null)
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(7, ProtoBuf.WireType.String, dest);
                var tok = ProtoBuf.ProtoWriter.StartSubItem(val, dest);
                Write(val, dest);
                ProtoBuf.ProtoWriter.EndSubItem(tok, dest);
            }
        }
        {
            protosave.MyVector3 val = obj.lastCheckpointPos;
            if (val != null)
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(8, ProtoBuf.WireType.String, dest);
                var tok = ProtoBuf.ProtoWriter.StartSubItem(val, dest);
                Write(val, dest);
                ProtoBuf.ProtoWriter.EndSubItem(tok, dest);
            }
        }
        {
            protosave.MyQuaternion val = obj.lastCheckpointRot;
            if (val != null)
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(9, ProtoBuf.WireType.String, dest);
                var tok = ProtoBuf.ProtoWriter.StartSubItem(val, dest);
                Write(val, dest);
                ProtoBuf.ProtoWriter.EndSubItem(tok, dest);
            }
        }
        {
            // Dropped loot nests three levels: each MyLoot sub-item holds its own MyItem sub-items
            // and a MyVector3, each with its own length prefix inside the loot's.
            System.Collections.Generic.List<protosave.MyLoot> val = obj.lootDropped;
            if (val != null)
            {
            foreach (protosave.MyLoot elem in (System.Collections.Generic.List<protosave.MyLoot>)val)
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(10, ProtoBuf.WireType.String, dest);
                var tok = ProtoBuf.ProtoWriter.StartSubItem(elem, dest);
                Write(elem, dest);
                ProtoBuf.ProtoWriter.EndSubItem(tok, dest);
            }}
        }
        {
            // eatDeactivated at field 11 uses the same unpacked varint layout as trapDeactivated,
            // with tag 0x58.
            System.Collections.Generic.List<int> val = obj.eatDeactivated;
            if (val != null)
            {
            foreach (int elem in (System.Collections.Generic.List<int>)val)
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(11, ProtoBuf.WireType.Variant, dest);
                ProtoBuf.ProtoWriter.WriteInt32(elem, dest);
            }}
        }
        {
            // Chests at field 12 use tag 0x62, and each chest carries its item list inside its own
            // length prefix.
            System.Collections.Generic.List<protosave.MyChest> val = obj.chest;
            if (val != null)
            {
            foreach (protosave.MyChest elem in (System.Collections.Generic.List<protosave.MyChest>)val)
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(12, ProtoBuf.WireType.String, dest);
                var tok = ProtoBuf.ProtoWriter.StartSubItem(elem, dest);
                Write(elem, dest);
                ProtoBuf.ProtoWriter.EndSubItem(tok, dest);
            }}
        }
    }
    /// <summary>
    /// Reads a scene, merging into obj when given. Lists are extended, the four transforms are
    /// merged into existing instances, and the two int lists accept packed or unpacked input.
    /// </summary>
    static protosave.SceneWorld Read(protosave.SceneWorld obj, ProtoBuf.ProtoReader source)
    {
        int num;
        while ((num = source.ReadFieldHeader()) > 0)
            switch (num)
            {
                case 1:
                    if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.SceneWorld(), source);}
                    {
                    System.Collections.Generic.List<protosave.MyVector3> val = obj.checkpointsPos;
                    var oldVal = val;
                    if(val == null) val = new System.Collections.Generic.List<protosave.MyVector3>();
                    int argIndex = source.FieldNumber;
                    do {
                        var tok = ProtoBuf.ProtoReader.StartSubItem(source);
                        val.Add(Read((protosave.MyVector3)null, source));
                        ProtoBuf.ProtoReader.EndSubItem(tok, source);
                    } while (source.TryReadFieldHeader(argIndex));
                    if (((object)oldVal) != ((object)val)) obj.checkpointsPos = val;
                    }
                    continue;
                case 2:
                    if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.SceneWorld(), source);}
                    {
                    System.Collections.Generic.List<protosave.MyQuaternion> val = obj.checkpointsRot;
                    var oldVal = val;
                    if(val == null) val = new System.Collections.Generic.List<protosave.MyQuaternion>();
                    int argIndex = source.FieldNumber;
                    do {
                        var tok = ProtoBuf.ProtoReader.StartSubItem(source);
                        val.Add(Read((protosave.MyQuaternion)null, source));
                        ProtoBuf.ProtoReader.EndSubItem(tok, source);
                    } while (source.TryReadFieldHeader(argIndex));
                    if (((object)oldVal) != ((object)val)) obj.checkpointsRot = val;
                    }
                    continue;
                case 3:
                    if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.SceneWorld(), source);}
                    {
                    System.Collections.Generic.List<int> val = obj.trapDeactivated;
                    var oldVal = val;
                    if(val == null) val = new System.Collections.Generic.List<int>();
                    // A packed list 1A 03 04 05 06 and the separate entries 18 04 18 05 18 06 both
                    // give [4, 5, 6].
                    if(source.WireType != ProtoBuf.WireType.String)
                    {
                        int argIndex = source.FieldNumber;
                        do {
                            val.Add(source.ReadInt32());
                        } while (source.TryReadFieldHeader(argIndex));
                    } else
                    {
                        var tok = ProtoBuf.ProtoReader.StartSubItem(source);
                        while (ProtoBuf.ProtoReader.HasSubValue(ProtoBuf.WireType.Variant, source)) val.Add(source.ReadInt32());
                        ProtoBuf.ProtoReader.EndSubItem(tok, source);
                    }
                    if (((object)oldVal) != ((object)val)) obj.trapDeactivated = val;
                    }
                    continue;
                case 4:
                    if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.SceneWorld(), source);}
                    {
                    System.Collections.Generic.List<protosave.MyNPCInfo> val = obj.myNPCInfo;
                    var oldVal = val;
                    if(val == null) val = new System.Collections.Generic.List<protosave.MyNPCInfo>();
                    int argIndex = source.FieldNumber;
                    do {
                        var tok = ProtoBuf.ProtoReader.StartSubItem(source);
                        val.Add(Read((protosave.MyNPCInfo)null, source));
                        ProtoBuf.ProtoReader.EndSubItem(tok, source);
                    } while (source.TryReadFieldHeader(argIndex));
                    if (((object)oldVal) != ((object)val)) obj.myNPCInfo = val;
                    }
                    continue;
                case 5:
                    if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.SceneWorld(), source);}
                    {
                    System.Collections.Generic.List<protosave.PermanentEnemyKilled> val = obj.permanentEnemyKilled;
                    var oldVal = val;
                    if(val == null) val = new System.Collections.Generic.List<protosave.PermanentEnemyKilled>();
                    int argIndex = source.FieldNumber;
                    do {
                        var tok = ProtoBuf.ProtoReader.StartSubItem(source);
                        val.Add(Read((protosave.PermanentEnemyKilled)null, source));
                        ProtoBuf.ProtoReader.EndSubItem(tok, source);
                    } while (source.TryReadFieldHeader(argIndex));
                    if (((object)oldVal) != ((object)val)) obj.permanentEnemyKilled = val;
                    }
                    continue;
                case 6:
                    if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.SceneWorld(), source);}
                    {
                    protosave.MyVector3 val = obj.playerTransformPos;
                    // Reading is limited to the position's sub-item, so Read(MyVector3) stops at
                    // its end instead of consuming the scene's following fields.
                    var tok = ProtoBuf.ProtoReader.StartSubItem(source);
                    protosave.MyVector3 tmp = Read(val, source);
                    ProtoBuf.ProtoReader.EndSubItem(tok, source);
                    if (tmp != null) obj.playerTransformPos = tmp;
                    }
                    continue;
                case 7:
                    if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.SceneWorld(), source);}
                    {
                    protosave.MyQuaternion val = obj.playerTransformRot;
                    var tok = ProtoBuf.ProtoReader.StartSubItem(source);
                    protosave.MyQuaternion tmp = Read(val, source);
                    ProtoBuf.ProtoReader.EndSubItem(tok, source);
                    if (tmp != null) obj.playerTransformRot = tmp;
                    }
                    continue;
                case 8:
                    if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.SceneWorld(), source);}
                    {
                    protosave.MyVector3 val = obj.lastCheckpointPos;
                    var tok = ProtoBuf.ProtoReader.StartSubItem(source);
                    protosave.MyVector3 tmp = Read(val, source);
                    ProtoBuf.ProtoReader.EndSubItem(tok, source);
                    if (tmp != null) obj.lastCheckpointPos = tmp;
                    }
                    continue;
                case 9:
                    if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.SceneWorld(), source);}
                    {
                    protosave.MyQuaternion val = obj.lastCheckpointRot;
                    var tok = ProtoBuf.ProtoReader.StartSubItem(source);
                    protosave.MyQuaternion tmp = Read(val, source);
                    ProtoBuf.ProtoReader.EndSubItem(tok, source);
                    if (tmp != null) obj.lastCheckpointRot = tmp;
                    }
                    continue;
                case 10:
                    if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.SceneWorld(), source);}
                    {
                    System.Collections.Generic.List<protosave.MyLoot> val = obj.lootDropped;
                    var oldVal = val;
                    if(val == null) val = new System.Collections.Generic.List<protosave.MyLoot>();
                    int argIndex = source.FieldNumber;
                    do {
                        var tok = ProtoBuf.ProtoReader.StartSubItem(source);
                        // Each loot entry is read fresh with null. Its own Read handles the nested
                        // item list and position within the loot's length limit.
                        val.Add(Read((protosave.MyLoot)null, source));
                        ProtoBuf.ProtoReader.EndSubItem(tok, source);
                    } while (source.TryReadFieldHeader(argIndex));
                    if (((object)oldVal) != ((object)val)) obj.lootDropped = val;
                    }
                    continue;
                case 11:
                    if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.SceneWorld(), source);}
                    {
                    System.Collections.Generic.List<int> val = obj.eatDeactivated;
                    var oldVal = val;
                    if(val == null) val = new System.Collections.Generic.List<int>();
                    // Same packed-or-unpacked choice as trapDeactivated; in packed form the header
                    // is 0x5A.
                    if(source.WireType != ProtoBuf.WireType.String)
                    {
                        int argIndex = source.FieldNumber;
                        do {
                            val.Add(source.ReadInt32());
                        } while (source.TryReadFieldHeader(argIndex));
                    } else
                    {
                        var tok = ProtoBuf.ProtoReader.StartSubItem(source);
                        while (ProtoBuf.ProtoReader.HasSubValue(ProtoBuf.WireType.Variant, source)) val.Add(source.ReadInt32());
                        ProtoBuf.ProtoReader.EndSubItem(tok, source);
                    }
                    if (((object)oldVal) != ((object)val)) obj.eatDeactivated = val;
                    }
                    continue;
                case 12:
                    if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.SceneWorld(), source);}
                    {
                    System.Collections.Generic.List<protosave.MyChest> val = obj.chest;
                    var oldVal = val;
                    if(val == null) val = new System.Collections.Generic.List<protosave.MyChest>();
                    int argIndex = source.FieldNumber;
                    do {
                        var tok = ProtoBuf.ProtoReader.StartSubItem(source);
                        val.Add(Read((protosave.MyChest)null, source));
                        ProtoBuf.ProtoReader.EndSubItem(tok, source);
                    } while (source.TryReadFieldHeader(argIndex));
                    if (((object)oldVal) != ((object)val)) obj.chest = val;
                    }
                    continue;
                default:
                    if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.SceneWorld(), source);}
                    source.SkipField();
                    continue;
            }
        if(obj == null) {ProtoBuf.ProtoReader.NoteObject(obj = new protosave.SceneWorld(), source);}
        return obj;
    }
    /// <summary>
    /// Maps a Type to its knownTypes index by equality with each entry. A type not listed,
    /// including a subclass of a listed one, gets -1, which matches no case in Serialize or
    /// Deserialize.
    /// </summary>
    protected override int GetKeyImpl(System.Type type) { return System.Array.IndexOf(knownTypes, type); }
    /// <summary>
    /// Dispatches on the key from GetKeyImpl to the matching static Write. The cast throws if key
    /// and value disagree, and a key outside 0 to 11 writes nothing.
    /// </summary>
    protected override void Serialize(int key, object value, ProtoBuf.ProtoWriter dest) {switch(key) {
        case 0: Write((protosave.MyChest)value, dest); break;
        case 1: Write((protosave.MyCurrentQuests)value, dest); break;
        case 2: Write((protosave.MyItem)value, dest); break;
        case 3: Write((protosave.MyLoot)value, dest); break;
        case 4: Write((protosave.MyNPCInfo)value, dest); break;
        case 5: Write((protosave.MyQuaternion)value, dest); break;
        case 6: Write((protosave.MyQuestCompleted)value, dest); break;
        case 7: Write((protosave.MyVector3)value, dest); break;
        case 8: Write((protosave.PendingSpell)value, dest); break;
        case 9: Write((protosave.PermanentEnemyKilled)value, dest); break;
        case 10: Write((protosave.SaveData)value, dest); break;
        case 11: Write((protosave.SceneWorld)value, dest); break;
    }}
    /// <summary>
    /// value is the instance to merge into, or null for a new one. Keys 0 to 11 reach a Read that
    /// never returns null, while any other key returns null without touching the input.
    /// </summary>
    protected override object Deserialize(int key, object value, ProtoBuf.ProtoReader source) { switch(key) {
        case 0: return Read((protosave.MyChest)value, source);
        case 1: return Read((protosave.MyCurrentQuests)value, source);
        case 2: return Read((protosave.MyItem)value, source);
        case 3: return Read((protosave.MyLoot)value, source);
        case 4: return Read((protosave.MyNPCInfo)value, source);
        case 5: return Read((protosave.MyQuaternion)value, source);
        case 6: return Read((protosave.MyQuestCompleted)value, source);
        case 7: return Read((protosave.MyVector3)value, source);
        case 8: return Read((protosave.PendingSpell)value, source);
        case 9: return Read((protosave.PermanentEnemyKilled)value, source);
        case 10: return Read((protosave.SaveData)value, source);
        case 11: return Read((protosave.SceneWorld)value, source);
        default: return null;
    }}
}
