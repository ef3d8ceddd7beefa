/*
 * RGB colour serialisable by MessagePack and protobuf, with computed black, white and grey tests
 * kept out of MessagePack output.
 */
namespace SytaNix
{
  [MessagePack.MessagePackObject]
  [ProtoBuf.ProtoContract]
  public class IvyColor
  {
    [MessagePack.Key(0)]
    [ProtoBuf.ProtoMember(1)]
    public int R;
    [MessagePack.Key(1)]
    [ProtoBuf.ProtoMember(2)]
    public int G;
    [MessagePack.Key(2)]
    [ProtoBuf.ProtoMember(3)]
    public int B;

    [MessagePack.IgnoreMember]
    public bool Black { get { return R == 0 && G == 0 && B == 0; } }
    [MessagePack.IgnoreMember]
    public bool White { get { return R == 255 && G == 255 && B == 255; } }
    [MessagePack.IgnoreMember]
    public bool Grey { get { return R > 0 && R < 255 && G == R && B == R; } }
  }
}
