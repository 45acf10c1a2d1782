namespace WellaBex.Web.Weibo.Sina.Properties {
    /// <summary>
    ///   一个强类型的资源类，用于查找本地化的字符串等。
    /// </summary>
    // 此类是由 StronglyTypedResourceBuilder
    // 类通过类似于 ResGen 或 Visual Studio 的工具自动生成的。
    // 若要添加或移除成员，请编辑 .ResX 文件，然后重新运行 ResGen
    // (以 /str 作为命令选项)，或重新生成 VS 项目。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   返回此类使用的缓存的 ResourceManager 实例。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("WellaBex.Web.Weibo.Sina.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   覆盖当前线程的 CurrentUICulture 属性，对
        ///   使用此强类型资源类的所有资源查找执行重写。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string url_emotions {
            get {
                return ResourceManager.GetString("url_emotions", resourceCulture);
            }
        }
        
        internal static string url_followers_ids {
            get {
                return ResourceManager.GetString("url_followers_ids", resourceCulture);
            }
        }
        
        internal static string url_friends_ids {
            get {
                return ResourceManager.GetString("url_friends_ids", resourceCulture);
            }
        }
        
        internal static string url_friendships_create {
            get {
                return ResourceManager.GetString("url_friendships_create", resourceCulture);
            }
        }
        
        internal static string url_friendships_exists {
            get {
                return ResourceManager.GetString("url_friendships_exists", resourceCulture);
            }
        }
        
        internal static string url_friendships_show {
            get {
                return ResourceManager.GetString("url_friendships_show", resourceCulture);
            }
        }
        
        internal static string url_oauth_access_token {
            get {
                return ResourceManager.GetString("url_oauth_access_token", resourceCulture);
            }
        }
        
        internal static string url_oauth_authorize {
            get {
                return ResourceManager.GetString("url_oauth_authorize", resourceCulture);
            }
        }
        
        internal static string url_oauth_request_token {
            get {
                return ResourceManager.GetString("url_oauth_request_token", resourceCulture);
            }
        }
        
        internal static string url_public_timeline {
            get {
                return ResourceManager.GetString("url_public_timeline", resourceCulture);
            }
        }
        
        internal static string url_queryid {
            get {
                return ResourceManager.GetString("url_queryid", resourceCulture);
            }
        }
        
        internal static string url_statuses_comments_by_me {
            get {
                return ResourceManager.GetString("url_statuses_comments_by_me", resourceCulture);
            }
        }
        
        internal static string url_statuses_comments_timeline {
            get {
                return ResourceManager.GetString("url_statuses_comments_timeline", resourceCulture);
            }
        }
        
        internal static string url_statuses_comments_to_me {
            get {
                return ResourceManager.GetString("url_statuses_comments_to_me", resourceCulture);
            }
        }
        
        internal static string url_statuses_followers {
            get {
                return ResourceManager.GetString("url_statuses_followers", resourceCulture);
            }
        }
        
        internal static string url_statuses_friends {
            get {
                return ResourceManager.GetString("url_statuses_friends", resourceCulture);
            }
        }
        
        internal static string url_statuses_mentions {
            get {
                return ResourceManager.GetString("url_statuses_mentions", resourceCulture);
            }
        }
        
        internal static string url_statuses_repost {
            get {
                return ResourceManager.GetString("url_statuses_repost", resourceCulture);
            }
        }
        
        internal static string url_statuses_repost_by_me {
            get {
                return ResourceManager.GetString("url_statuses_repost_by_me", resourceCulture);
            }
        }
        
        internal static string url_statuses_repost_timeline {
            get {
                return ResourceManager.GetString("url_statuses_repost_timeline", resourceCulture);
            }
        }
        
        internal static string url_statuses_update {
            get {
                return ResourceManager.GetString("url_statuses_update", resourceCulture);
            }
        }
        
        internal static string url_statuses_upload {
            get {
                return ResourceManager.GetString("url_statuses_upload", resourceCulture);
            }
        }
        
        internal static string url_statuses_user_timeline {
            get {
                return ResourceManager.GetString("url_statuses_user_timeline", resourceCulture);
            }
        }
        
        internal static string url_user_statuses_id {
            get {
                return ResourceManager.GetString("url_user_statuses_id", resourceCulture);
            }
        }
        
        internal static string url_user_statuses_id_by_mid {
            get {
                return ResourceManager.GetString("url_user_statuses_id_by_mid", resourceCulture);
            }
        }
        
        internal static string url_users_show {
            get {
                return ResourceManager.GetString("url_users_show", resourceCulture);
            }
        }
    }
}
