using UnityEngine;

/// <summary>
/// 账户注册方式
/// </summary>
public enum TalkingDataAccountType
{
    /// <summary>
    /// 匿名
    /// </summary>
    ANONYMOUS,

    /// <summary>
    /// 注册用户
    /// </summary>
    REGISTERED,

    /// <summary>
    /// 新浪微博
    /// </summary>
    SINA_WEIBO,

    /// <summary>
    /// 腾讯QQ
    /// </summary>
    QQ,

    /// <summary>
    /// 腾讯微博
    /// </summary>
    QQ_WEIBO,

    /// <summary>
    /// ND91帐号
    /// </summary>
    ND91,

    /// <summary>
    /// 微信帐号
    /// </summary>
    WEIXIN,

    /// <summary>
    /// 自定义类型1
    /// </summary>
    TYPE1 = 11,

    /// <summary>
    /// 自定义类型2
    /// </summary>
    TYPE2,

    /// <summary>
    /// 自定义类型3
    /// </summary>
    TYPE3,

    /// <summary>
    /// 自定义类型4
    /// </summary>
    TYPE4,

    /// <summary>
    /// 自定义类型5
    /// </summary>
    TYPE5,

    /// <summary>
    /// 自定义类型6
    /// </summary>
    TYPE6,

    /// <summary>
    /// 自定义类型7
    /// </summary>
    TYPE7,

    /// <summary>
    /// 自定义类型8
    /// </summary>
    TYPE8,

    /// <summary>
    /// 自定义类型9
    /// </summary>
    TYPE9,

    /// <summary>
    /// 自定义类型10
    /// </summary>
    TYPE10

}
