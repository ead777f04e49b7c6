/*
 * WCF contract that fetches a client's server messages, with or without bodies, fetches one
 * message or body by uid, and sets a read flag, returning a nullable time.
 */
namespace ObriNo.Licensing.Clients.Messages;

using System;
using System.Collections.Generic;
using System.ServiceModel;

[ServiceContract]
internal interface IMessagesServer
{
    [OperationContract]
    IEnumerable<ServerMessage> RecieveMessages(ClientInfo clientInfo, bool includeBody);

    [OperationContract]
    DateTime? SetRead(string messageUid, bool value);

    [OperationContract]
    ServerMessage RecieveMessage(string uid);

    [OperationContract]
    string RecieveBody(string uid);
}
