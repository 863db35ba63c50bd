/// <summary>
/// A requirement failure that reports whatever language prefix it was constructed with.
/// </summary>
public class GenericRequirementFailure : RequirementFailure
{
    private string langPrefix;
	
	public GenericRequirementFailure(string langPrefix)
	{
	    this.langPrefix = langPrefix;
	}

    public override string GetLangPrefix()
    {
        return langPrefix;
    }
}
