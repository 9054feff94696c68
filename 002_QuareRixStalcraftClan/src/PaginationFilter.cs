/*
 * Holds skip and limit paging values and renders them as "skip=…&limit=…"; Skip is clamped to zero
 * or more and Limit to zero through MaxLimit, which subclasses may override. Subclasses append
 * further parameters through OnBuildingQueryString, which runs after skip and limit are added.
 */
using QuareRix.StalcraftClan.Utilities;

namespace QuareRix.StalcraftClan;

public class PaginationFilter
{
    private int _skip;
    private int _limit = 10;

    public int Skip
    {
        get => _skip;
        set => _skip = Math.Max(value, 0);
    }

    public int Limit
    {
        get => _limit;
        set => this.SetLimit(value, true);
    }

    public virtual int MaxLimit { get; } = 10;

    public string ToQueryString()
    { 
        List<QueryStringParam> queryParams = new List<QueryStringParam>();
        queryParams.Add(new QueryStringParam("skip", this.Skip));
        queryParams.Add(new QueryStringParam("limit", this.Limit));
        this.OnBuildingQueryString(queryParams);
        return string.Join("&", queryParams);
    }

    protected virtual void OnBuildingQueryString(IList<QueryStringParam> queryParams)
    { }

    public int SetLimit(int value, bool clampToMax = true)
    {
        _limit = value;
        if (_limit < 0)
            _limit = 0;
        else if (clampToMax && _limit > this.MaxLimit)
            _limit = this.MaxLimit;
        return _limit;
    }

    /// <summary>
    /// Bypasses MaxLimit, so Limit stays int.MaxValue until the next clamped assignment.
    /// </summary>
    public int SetUnlimited() => this.SetLimit(int.MaxValue, false);
}
