using System;
using System.IO;
using ProtoBuf.Meta;

namespace gdserializer
{
    /// <summary>
    /// The serializer model behind GDProtoBuf: protobuf-net's default runtime model, which reads the
    /// [ProtoContract]/[ProtoMember] attributes of the MessageDef types.
    /// </summary>
    public sealed class gdserializer
    {
        private readonly TypeModel model = RuntimeTypeModel.Default;

        public void Serialize(Stream dest, object value)
        {
            model.Serialize(dest, value);
        }

        public object Deserialize(Stream source, object value, Type type)
        {
            return model.Deserialize(source, value, type);
        }
    }
}
