using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Security.Principal;
using System.ServiceModel;
using System.Threading.Tasks;
using ObriNo.Licensing.Clients.Messages;
using Microsoft.Win32;

namespace ObriNo.Licensing.Clients.Messages
{
    public class Message
    {
        private IMessagesServer server;
        private readonly string uid;
        private readonly string subject;
        private readonly string tags;
        private readonly DateTime sendDate;
        private DateTime? readDate;
        private string body;

        public string Uid { get { return uid; } }
        public string Subject { get { return subject; } }
        public string Tags { get { return tags; } }
        public DateTime SendDate { get { return sendDate; } }
        public DateTime? ReadDate { get { return readDate; } private set { readDate = value; } }
        public bool Read { get { return ReadDate.HasValue; } }

        public Task SetReadAsync(bool value)
        {
            return Task.Run(() =>
            {
                ReadDate = server.SetRead(Uid, value);
            });
        }

        public Task<string> GetBodyAsync() { return Task.Run(() => { return GetBody(); }); }


        private string GetBody()
        {
            if (body == null) body = server.RecieveBody(Uid);
            return body;
        }

        internal Message(IMessagesServer server, ServerMessage sm)
        {
            this.server = server;
            uid = sm.Uid;
            subject = sm.Subject;
            tags = sm.Tags;
            sendDate = sm.SendDate;
            ReadDate = sm.ReadDate;
            body = sm.Body;
        }
    }

    [DataContract]
    public class ServerMessage
    {
        private string uid;
        private string subject;
        private string body;
        private string tags;
        private DateTime sendDate;
        private DateTime? readDate;

        [DataMember]
        public string Uid { get { return uid; } set { uid = value; } }

        [DataMember]
        public string Subject { get { return subject; } set { subject = value; } }

        [DataMember]
        public string Body { get { return body; } set { body = value; } }

        [DataMember]
        public string Tags { get { return tags; } set { tags = value; } }

        [DataMember]
        public DateTime SendDate { get { return sendDate; } set { sendDate = value; } }

        [DataMember]
        public DateTime? ReadDate { get { return readDate; } set { readDate = value; } }
    }
}

namespace IxdaVan
{
    /// <summary>
    /// 软件服务类
    /// </summary>
    internal class MessageClient
    {
        private IMessagesServer server;
        private ClientInfo clientInfo;

        private const string MessagesRegistryPath = @"Software\Obrino\Messages";
        private const string UserUidValueName = "UserUid";


        /// <summary>
        /// ArcGIS 注册表路径
        /// </summary>
        private const string ArcGisRegistryPath = @"SOFTWARE\ESRI\ArcGIS";

        /// <summary>
        /// ARC INFO 系统 注册值
        /// </summary>
        private const string ArcInfoDesktopRegistryPath = @"SOFTWARE\ESRI\ArcInfo\Desktop\8.0";

        /// <summary>
        /// 实际注册版本值
        /// </summary>
        private const string RealVersionValueName = "RealVersion";

        /// <summary>
        /// 系统注册值
        /// </summary>
        private const string WindowsNtCurrentVersionPath = @"SOFTWARE\Microsoft\Windows NT\CurrentVersion";

        /// <summary>
        /// 服务类构造
        /// </summary>
        /// <param name="application">当前程序名称</param>
        /// <param name="applicationVersion">当前程序版本</param>
        /// <param name="globalVersion">数据库版本</param>
        /// <param name="key">主机标识</param>
        /// <param name="iv">许可证哈希</param>                                                       
        public MessageClient(string application, string applicationVersion, string globalVersion,
            string key, string iv)
        {
            Initialize(application, applicationVersion, globalVersion, key, iv);
            server = CreateServer();
        }
        /// <summary>
        /// 得到通讯类
        /// </summary>
        private static IMessagesServer CreateServer()
        {
            BasicHttpsBinding binding = new BasicHttpsBinding();
            EndpointAddress endPoint = new EndpointAddress("https://messages.obrino.cn/TestService.svc");
            ChannelFactory<IMessagesServer> pipeFactory = new ChannelFactory<IMessagesServer>(binding, endPoint);
            pipeFactory.Credentials.Windows.AllowedImpersonationLevel = TokenImpersonationLevel.Impersonation;
            return pipeFactory.CreateChannel();
        }

        /// <summary>
        /// 参数设置
        /// </summary>
        private void Initialize(string application, string applicationVersion, string globalVersion,
            string key, string iv)
        {
            clientInfo = new ClientInfo
            {
                Application = application,
                ApplicationVersion = applicationVersion,
                ArcGISVersion = GetArcGisVersion(),
                HostId = key,
                LicenseHash = iv,
                GlobalVersion = globalVersion,
                Uid = GetUserUid(),
                OSName = OperatingSystemName,
                AdditionalInfo = GetAdditionalInfo()
            };
        }

        /// <summary>
        /// 得到用户ID值
        /// </summary>
        private static string GetUserUid()
        {
            return ReadOrCreateUserUid();
        }

        /// <summary>
        /// 取得UID的私有方法
        /// </summary>
        private static string ReadOrCreateUserUid()
        {
            string messagesUid;
            // 打开或创建注册表路径
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(MessagesRegistryPath))
            {
                // 获取用户UID值
                messagesUid = (string)key.GetValue(UserUidValueName);

                // 如果UID值为空，则赋值并输出
                if (messagesUid == null)
                {
                    messagesUid = Guid.NewGuid().ToString();
                    key.SetValue(UserUidValueName, messagesUid, RegistryValueKind.String);
                }
            }

            return messagesUid;
        }

        /// <summary>
        /// 获取ARCGIS信息
        /// </summary>
        private static string GetArcGisVersion()
        {
            const string registryKey = ArcGisRegistryPath;
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(registryKey))
            {
                if (key != null)
                {
                    return (string)key.GetValue("RealVersion");
                }
            }
            const string arcGisDesktopKey = ArcInfoDesktopRegistryPath;
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(arcGisDesktopKey))
            {
                return (string)(key != null ? key.GetValue("RealVersion") : null);
            }
        }

        /// <summary>
        /// 接受消息方法
        /// </summary>
        public Task<Message[]> ReceiveMessagesAsync(bool markAsRead)
        {
            return Task.Run(() =>
            {
                return server.RecieveMessages(clientInfo, markAsRead)
                          .Select(sm => new Message(server, sm)).ToArray();
            });
        }


        private string OperatingSystemName
        {
            get
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(WindowsNtCurrentVersionPath, false))
                {
                    return key == null ? null : key.GetValue("ProductName") as string;
                }
            }
        }

        /// <summary>
        /// 获取其他详细信息
        /// </summary>
        private static void AddRegistryValue(RegistryKey registryKey, string rootPath, string itemName, IDictionary<string, string> additionalInformation)
        {
            for (RegistryKey key = registryKey; key != null;)
            {
                string value = key.GetValue(itemName) as string;
                if (value != null)
                {
                    additionalInformation[rootPath + itemName] = value;
                    break;
                }
                break;
            }
        }

        /// <summary>
        /// 获得其他详细信息
        /// </summary>
        private IDictionary<string, string> GetAdditionalInfo()
        {
            Dictionary<string, string> additionalInformation = new Dictionary<string, string>();
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(WindowsNtCurrentVersionPath, false))
            {
                AddRegistryValue(key, "Software\\Microsoft\\Windows NT\\CurrentVersion", "CurrentVersion", additionalInformation);
                AddRegistryValue(key, "Software\\Microsoft\\Windows NT\\CurrentVersion", "EditionID", additionalInformation);
                AddRegistryValue(key, "Software\\Microsoft\\Windows NT\\CurrentVersion", "BuildBranch", additionalInformation);
                AddRegistryValue(key, "Software\\Microsoft\\Windows NT\\CurrentVersion", "CSDVersion", additionalInformation);
            }

            return additionalInformation;
        }

    }
}
