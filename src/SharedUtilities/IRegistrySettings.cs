namespace SharedUtilities
{
  /// <summary>
  /// Sets registry values and restores the old ones afterwards: HKLM (set/restore) and HKCU (CurrentUserset/CurrentUserrestore).
  /// </summary>
  public interface IRegistrySettings
  {
    void set(string key, object newValue);

    /// <summary>
    /// Puts back the values that set replaced.
    /// </summary>
    void restore();

    void CurrentUserset(string key, object newValue);

    void CurrentUserrestore();
  }
}
