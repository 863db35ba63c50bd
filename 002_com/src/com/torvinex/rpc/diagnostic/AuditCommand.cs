using com.torvinex.network;
using com.torvinex.network.proto;
using com.torvinex.rpc.userservice;


using raksha;

using JsonFx.Json;


namespace com.torvinex.rpc.diagnostic
{
}
