using com.torvinex.network;
using com.torvinex.network.proto;
using com.torvinex.rpc.userservice;


using raksha;

using JsonFx.Json;

using df2 = com.torvinex.device.sharded.df2;

namespace com.torvinex.rpc.diagnostic
{
}
