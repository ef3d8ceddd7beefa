/*
 * Holds a segment from (X1, Y1) to (X2, Y2) on one page; each field carries matching ProtoBuf and
 * MessagePack positions so both serializers agree.
 */
using ProtoBuf;

namespace SytaNix
{
    [ProtoContract]
    [MessagePack.MessagePackObject]
    public class LineF
    {
        [ProtoMember(1)]
        [MessagePack.Key(0)]
        public int Page;
        [ProtoMember(2)]
        [MessagePack.Key(1)]
        public double X1;
        [ProtoMember(3)]
        [MessagePack.Key(2)]
        public double Y1;
        [ProtoMember(4)]
        [MessagePack.Key(3)]
        public double X2;
        [ProtoMember(5)]
        [MessagePack.Key(4)]
        public double Y2;
    }
}
