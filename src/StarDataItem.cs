/// <summary>
/// One star record of the info panel, as read from the star data.
/// </summary>
public class StarDataItem {
    public string sid;
    public string chineseName;
    public string englishName;
    public string intro;

    public StarDataItem(string sid, string chineseName, string englishName, string intro) {
        this.sid = sid;
        this.chineseName = chineseName;
        this.englishName = englishName;
        this.intro = intro;
    }
}
