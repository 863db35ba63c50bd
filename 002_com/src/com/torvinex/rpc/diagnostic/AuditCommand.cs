using com.torvinex.network;
using com.torvinex.network.proto;
using com.torvinex.rpc.userservice;

using Thrift;
using Thrift.Protocol;

using raksha;

using JsonFx.Json;

using df2 = com.torvinex.device.sharded.df2;
using com.torvinex.commons.shardedcache;

namespace com.torvinex.rpc.diagnostic
{
}
