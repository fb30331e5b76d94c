/*
 * Builds an on-screen list of received network messages and shows a detailed dump of the one
 * selected. Start waits for service initialization, subscribes to OnAnyMessage, and then replays
 * the messages already received through the same handler, so earlier traffic also appears. Each
 * handled message gets a cloned list row whose Index is its position in messages_, and a click on
 * that row renders the message. The rendering uses reflection to list its public fields, recursing
 * into nested objects, followed by the raw bytes as hex, decimal and UTF-8 text.
 */
using Server;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MessageInspectorController : MonoBehaviour
{
    public TextMeshProUGUI MessageDetails;
    public MessageInspectorListItem ItemRenderer;
    public GameObject ListContentPanel;
    private List<BaseMessage> messages_ = new List<BaseMessage>();

    private IEnumerator Start()
    {
        yield return new WaitForServiceInitialization();
        GlobalServiceLocator.NetworkService.OnAnyMessage += HandleOnAnyMessage;
        foreach (BaseMessage message in GlobalServiceLocator.NetworkService.GetReceivedMessages())
        {
            HandleOnAnyMessage(message);
        }
    }

    void HandleOnAnyMessage(BaseMessage message)
    {
        GameObject messageListItem = Instantiate(ItemRenderer.gameObject);
        // Passing false keeps the clone's local layout values rather than its world position when
        // it moves under the list panel.
        messageListItem.GetComponent<RectTransform>().SetParent(ListContentPanel.transform, false);

        MessageInspectorListItem listItem = messageListItem.GetComponent<MessageInspectorListItem>();
        // Index is read before Add, so it equals the message's slot in messages_: the first
        // message gets 0, the second 1, and GetMessageDetails looks it up by that number.
        listItem.Index = messages_.Count;
        listItem.MessageId = message.MessageType;
        // A number with no matching MessageType member prints as the number itself instead of a
        // name.
        listItem.MessageName = ((MessageType)message.MessageType).ToString();
        listItem.OnItemSelected += HandleOnItemSelected;
        messages_.Add(message);
    }

    void HandleOnItemSelected(int index)
    {
        MessageDetails.text = GetMessageDetails(index);
    }

    /// <summary>
    /// Formats one field as a rich-text line indented four spaces per depth level. Lists are joined
    /// with commas. Strings, nulls and value types print as they are. Any other object recurses
    /// through GetObjectDetails at depth + 1, so its fields appear indented beneath it.
    /// </summary>
    string GetFieldDetails(object obj, FieldInfo field, int depth = 0)
    {
        string details = string.Empty;

        // Shortens type names for display, for example "System.Int32" becomes "Int32".
        string fieldTypeName = field.FieldType.ToString().Replace("System.", string.Empty);
        bool isList = false;
        bool isDictionary = false;
        foreach (var i in field.FieldType.GetInterfaces())
        {
            if (i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IList<>))
            {
                isList = true;
            }
            if (i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IDictionary))
            {
                isDictionary = true;
            }
        }

        string indent = new string(' ', depth * 4);

        if (isList)
        {
            IList list = (IList)field.GetValue(obj);
            var items = new List<string>();
            // A null list is treated as empty, so it shows the bold italic Empty marker.
            foreach(var item in list ?? new List<object>())
            {
                items.Add(item == null ? "null" : item.ToString());
            }
            string listString;
            if (items.Count > 0)
            {
                listString = string.Join(", ", items.ToArray());
            }
            else
            {
                listString = "<b><i>Empty</i></b>";
            }
            details = string.Format("<b>{0}</b> (List) : [ {1} ] <br>", field.Name, listString);
        }
        else
        {
            object value;
            if(field.FieldType == typeof(string) || field.GetValue(obj) == null || field.GetValue(obj).GetType().IsValueType)
            {
                value = field.GetValue(obj);
            }
            else
            {
                value = "<br>" + GetObjectDetails(field.GetValue(obj), depth + 1);
            }

            details = string.Format("<b>{0}</b> ({1}) : {2}<br>", field.Name, fieldTypeName, value);
        }

        return indent + details;
    }

    string GetObjectDetails(object obj, int depth = 0)
    {
        var details = new StringBuilder();

        // GetFields with no arguments returns only public fields. MessageType and RawData are
        // skipped below because GetMessageDetails shows them in the header and the byte sections.
        // The same names are also skipped in nested objects.
        FieldInfo[] fields = obj.GetType().GetFields();

        foreach (FieldInfo field in fields)
        {
            if (field.Name != "MessageType" && field.Name != "RawData")
            {
                details.Append(GetFieldDetails(obj, field, depth));
            }
        }

        return details.ToString();
    }

    string GetMessageDetails(int index)
    {
        var details = new StringBuilder();

        BaseMessage message = messages_[index];

        details.Append(string.Format("<align=center><b>{0} ({1})</b></align><br>", ((MessageType)message.MessageType).ToString(), message.MessageType));

        details.Append("<u><b>Fields</b></u><br>");

        details.Append(GetObjectDetails(message));

        // BitConverter yields "0A-FF". Replacing each "-" with " 0x" and adding the leading "0x"
        // below gives "0x0A 0xFF". An empty RawData shows just "0x".
        string hex = System.BitConverter.ToString(message.RawData);
        hex = hex.Replace("-", " 0x");
        details.Append(string.Format("<br><b><u>Raw Bytes (Hex)</b></u><br>0x{0}", hex));

        var sb = new StringBuilder();
        foreach (byte b in message.RawData)
        {
            sb.Append(b.ToString());
            sb.Append(' ');
        }
        details.Append(string.Format("<br><br><u><b>Raw Bytes (Dec)</b></u><br>{0}", sb.ToString()));

        // Bytes that are not valid UTF-8 decode to replacement characters rather than failing.
        details.Append(string.Format("<br><br><u><b>Raw Bytes (String)</u></b><br>{0}", System.Text.Encoding.UTF8.GetString(message.RawData)));
        return details.ToString();
    }

    void OnDestroy()
    {
        // Detaches from the network service so it stops calling into this destroyed component.
        GlobalServiceLocator.NetworkService.OnAnyMessage -= HandleOnAnyMessage;
    }
}
