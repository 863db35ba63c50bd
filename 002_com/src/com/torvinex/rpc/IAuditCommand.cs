/*
 * A network command that carries an int code and a request body.
 */
namespace com.torvinex.rpc
{
  public interface IAuditCommand : INetworkCommand
  {
    int RpcTypeCode { get; }
    raksha.ProtoItem GetRequestBody();
  }
}
