/*
 * Base classes for game-service commands: audit commands and request/response RPC commands each
 * declare an RpcType and report it to the RPC layer through RpcTypeCode.
 */
using com.torvinex.rpc;
using raksha;
using raksha.network;
using com.torvinex.orca.commands;

public abstract class AbstractGameServiceAudit<ReqType> : AbstractAuditCommand<ReqType>
    where ReqType : ProtoItem, new()
{
    public abstract RpcType RpcEnumType { get; }

    public override int RpcTypeCode
    {
        // The numeric code is simply the enum value cast to int.
        get { return (int)RpcEnumType; }
    }
}

public abstract class AbstractGameServiceRpc<ReqType, RespType> : AbstractRpcCommand<ReqType, RespType>
    where ReqType : ProtoItem, new()
    where RespType : ProtoItem
{
    public abstract RpcType RpcEnumType { get; }

    public override int RpcTypeCode
    {
        get { return (int)RpcEnumType; }
    }
}
