namespace Assets.Scripts.Base.Services.UI.ViewModel
{
    /// <summary>
    /// Base of the screens' view models.
    /// </summary>
    public class BaseUIViewModel
    {
        public BindingProperty<bool> Visible = new BindingProperty<bool>();
    }
}
