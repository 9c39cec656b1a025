/*
 * Renders a template against a model into a string: it creates the template, assigns the model,
 * runs it into a StringWriter and returns the text. Two extension methods apply this to
 * notification models with the generic templates.
 */
using System.IO;

internal static class TemplateRenderer
{
    public static string Create<T, TModel>(TModel model)
        where T : TemplateBase<TModel>, new()
        where TModel : class
    {
        T view = new T();
        view.Model = model;
        var stringWriter = new StringWriter();
        view.Execute(stringWriter);
        return stringWriter.ToString();
    }

    public static string ToPlainText(this NotificationModel model)
    {
        return TemplateRenderer.Create<NotificationTextTemplate, NotificationModel>(model);
    }

    public static string ToHtml(this NotificationModel model)
    {
        return TemplateRenderer.Create<InformationNotificationHtml, NotificationModel>(model);
    }
}
