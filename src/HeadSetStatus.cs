namespace HeadSets.HeadSetManagers
{
    /// <summary>
    /// PBXの通話状態
    /// </summary>
    public enum PbxPhoneStatus
    {
        Idle,
        Outgoing,
        Incoming,
        Talking,
        RingerOff,
    }

    /// <summary>
    /// ヘッドセットの通話状態
    /// </summary>
    public enum HeadSetPhoneStatus
    {
        Idle,
        Outgoing,
        Incoming,
        Talking,
    }

    /// <summary>
    /// PBXのミュート状態
    /// </summary>
    public enum PbxMuteStatus
    {
        Unmute,
        Mute,
    }

    /// <summary>
    /// ヘッドセットのミュート状態
    /// </summary>
    public enum HeadSetMuteStatus
    {
        Unmute,
        Mute,
    }

    /// <summary>
    /// ヘッドセットコントローラーの種類
    /// </summary>
    public enum HeadSetControllerType
    {
        Jabra,
        Plantronics,
        Sennheiser,
    }
}
