/*
 * Validates WinForms controls by reflection, and reads or writes their values. checkParame takes
 * the public properties of a type T as a list of names and matches them case-insensitively against
 * the public fields of the given object, such as a form holding controls. It passes each matched
 * field's value to getControlTag, which reads the control's Tag as semicolon-separated rules
 * ("notnull", "ip"). getControlTag gets the control's value through getValue and checks it with
 * checkNull or checkIP, which can show a message box. getValue and setValue dispatch on the exact
 * type name to converters that turn ComboBox, CheckBox, TextBox, NumericUpDown, FontDialog and
 * ColorDialog state into strings and back.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace dranovex
{
    /// <summary>
    /// 窗体错误检查类
    /// </summary>
    public class winformCheck
    {
        /// <summary>
        /// Pairs the hash of a lowercased member name with the member's position in the reflected
        /// array, so a match can be traced back to the PropertyInfo or FieldInfo it came from.
        /// </summary>
        private class MyCheckField
        {
            private int key_;
            private int index_;
            public int key
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get { return key_; }
                [MethodImpl(MethodImplOptions.NoInlining)]
                set { key_ = value; }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void setIndex(int _index)
            {
                index_ = _index;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public int getIndex()
            {
                return index_;

            }
        }

        /// <summary>
        /// 轉換屬性名字為key，方便進行查找
        /// </summary>
        /// <param name="b"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private List<MyCheckField> toKeys(PropertyInfo[] b)
        {
            List<MyCheckField> keys = new List<MyCheckField>();
            int count = 0;
            foreach (PropertyInfo p in b)
            {
                MyCheckField field = new MyCheckField();
                field.setIndex(count);
                // Lowercasing before hashing makes matching case-insensitive: a property "Name"
                // and a field "name" get the same key.
                field.key = p.Name.ToLower().GetHashCode();
                count++;
                keys.Add(field);
            }

            return keys;
        }

        /// <summary>
        /// 轉換屬性名字為key，方便進行查找
        /// </summary>
        /// <param name="b"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private List<MyCheckField> toKeys(FieldInfo[] b)
        {
            List<MyCheckField> keys = new List<MyCheckField>();
            int count = 0;
            foreach (FieldInfo p in b)
            {
                MyCheckField field = new MyCheckField();
                field.setIndex(count);
                // Uses the same keying as the property overload, so keys from the two lists can be
                // compared directly.
                field.key = p.Name.ToLower().GetHashCode();
                count++;
                keys.Add(field);
            }

            return keys;
        }

        /// <summary>
        /// 检查窗体的格式
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="_obj"></param>
        /// <param name="_is_alert"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool checkParame<T>(object _obj, bool _is_alert = true)
        {
            Type objType = _obj.GetType();
            // Properties come from T, while fields come from the runtime type of _obj; GetFields
            // with no flags returns public fields only.
            PropertyInfo[] props = typeof(T).GetProperties();
            List<MyCheckField> propKeys = toKeys(props);
            FieldInfo[] fields = objType.GetFields();
            List<MyCheckField> fieldKeys = toKeys(fields);
            for (int i = 0; i < fieldKeys.Count; i++)
            {
                for (int j = 0; j < propKeys.Count; j++)
                {
                    if (propKeys[j].key == fieldKeys[i].key)
                    {
                        // The field's declared type, not the runtime type of its value, is what
                        // getValue later dispatches on.
                        Type fieldType = fields[fieldKeys[i].getIndex()].FieldType;
                        object val = fields[fieldKeys[i].getIndex()].GetValue(_obj);
                        // The first control that fails its rules ends the whole check with false,
                        // so later fields are not validated and at most one alert is shown.
                        if (!getControlTag(fieldType, val, _is_alert))
                        {
                            return false;
                        }
                        // Removing the matched property keeps it from matching another field, and
                        // the break moves on to the next field.
                        propKeys.RemoveAt(j);
                        j--;
                        break;

                    }
                }

                // Example: for T with properties A and B and fields a, b, c, the list is empty
                // after a and b match, and the loop ends before c is looked at.
                if (propKeys.Count <= 0)
                {
                    break;
                }

            }

            // This is also reached when no field matches any property, so a check with no matches
            // passes.
            return true;
        }

        /// <summary>
        /// 检查窗体
        /// </summary>
        /// <param name="type"></param>
        /// <param name="_obj"></param>
        /// <param name="_is_alert"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual bool getControlTag(Type type, object _obj, bool _is_alert)
        {
            // ctin stays set only when _obj is a Control with a non-null Tag; it is used to move
            // focus to a failing control.
            Control ctin = null;
            string stags = "";
            try
            {
                ctin = (Control)_obj;
                stags = ctin.Tag.ToString();
            }
            catch (Exception)
            {
                ctin = null;
                // Reached when _obj is not a Control or its Tag is null. CommonDialog objects such
                // as FontDialog and ColorDialog also carry a Tag; if this fails too, stags stays
                // empty and no rule is checked.
                try
                {
                    CommonDialog cm = (CommonDialog)_obj;
                    stags = cm.Tag.ToString();
                }
                catch (Exception)
                {
                }
            }

            try
            {
                if (stags != null && !"".Equals(stags))
                {
                    // Rules are split on semicolons and compared case-insensitively, so a Tag of
                    // "NotNull;IP" applies both checks in that order; unknown words are ignored.
                    string[] tags = stags.Split(';');
                    if (tags == null)
                    {
                        return true;
                    }
                    // The value is read once, via the field's declared type; an unsupported type
                    // yields "", which fails the notnull rule.
                    string val = getValue(type, _obj);
                    for (int i = 0; i < tags.Length; i++)
                    {

                        if ("notnull".Equals(tags[i].ToLower()))
                        {
                            if (checkNull(val, _is_alert))
                            {
                                // A passing notnull check moves on to the next rule; a failing one
                                // focuses the control when it is a Control and stops.
                                continue;
                            }
                            if (ctin != null)
                            {
                                ctin.Focus();
                            }
                            return false;
                        }
                        else if ("ip".Equals(tags[i].ToLower()))
                        {
                            if (!checkIP(val, _is_alert))
                            {
                                if (ctin != null)
                                {
                                    ctin.Focus();
                                }
                                return false;
                            }
                        }

                    }
                }


                return true;
            }
            catch (Exception e)
            {
                // Any exception during the rule checks is written to the console, and the control
                // counts as passing.
                Console.WriteLine(e.Message + "\r\n" + e.StackTrace);
                return true;
            }
        }

        /// <summary>
        /// 检查val格式
        /// </summary>
        /// <param name="_val"></param>
        /// <param name="_is_alert"></param>
        /// <returns></returns>
        public virtual bool checkNull(string _val, bool _is_alert)
        {
            // Text made only of whitespace counts as empty.
            if (_val == null || "".Equals(_val.Trim()))
            {
                if (_is_alert)
                {
                    MessageBox.Show("不允许为空！");
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// 检查IP格式
        /// </summary>
        /// <param name="_val"></param>
        /// <param name="_is_alert"></param>
        /// <returns></returns>
        public virtual bool checkIP(string _val, bool _is_alert)
        {
            // The address format is decided by string_tool.IPCheck; a null value fails without
            // calling it.
            if (_val == null || !string_tool.IPCheck(_val))
            {
                if (_is_alert)
                {
                    MessageBox.Show("IP異常！");
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// 賦值
        /// </summary>
        /// <param name="type"></param>
        /// <param name="_obj"></param>
        /// <param name="_val"></param>
        /// <returns></returns>
        public virtual void setValue(Type type, object _obj, object _val)
        {
            // The comparison is on the exact full type name, ignoring case, so a subclass of these
            // controls has a different name and is left unchanged; unlisted types are ignored.
            if ("System.Windows.Forms.ComboBox".ToLower().Equals(type.FullName.ToLower()))
            {
                setComboBoxValue(_obj, _val);
            }
            else if ("System.Windows.Forms.CheckBox".ToLower().Equals(type.FullName.ToLower()))
            {
                setCheckBoxValue(_obj, _val);
            }
            else if ("System.Windows.Forms.TextBox".ToLower().Equals(type.FullName.ToLower()))
            {
                setCheckTextBoxValue(_obj, _val);
            }
            else if ("System.Windows.Forms.NumericUpDown".ToLower().Equals(type.FullName.ToLower()))
            {
                setCheckNumericUpDownValue(_obj, _val);
            }
            else if ("System.Windows.Forms.FontDialog".ToLower().Equals(type.FullName.ToLower()))
            {
                setFontDialogValue(_obj, _val);
            }
            else if ("System.Windows.Forms.ColorDialog".ToLower().Equals(type.FullName.ToLower()))
            {
                setColorDialogValue(_obj, _val);
            }

        }

        /// <summary>
        /// 獲取窗體的值
        /// </summary>
        /// <param name="type"></param>
        /// <param name="_obj"></param>
        /// <returns></returns>
        public virtual string getValue(Type type, object _obj)
        {
            // Uses the same exact-name dispatch as setValue; any other type yields an empty
            // string.
            if ("System.Windows.Forms.ComboBox".ToLower().Equals(type.FullName.ToLower()))
            {
                return getComboBoxValue(_obj);
            }
            else if ("System.Windows.Forms.CheckBox".ToLower().Equals(type.FullName.ToLower()))
            {
                return getCheckBoxValue(_obj);
            }
            else if ("System.Windows.Forms.TextBox".ToLower().Equals(type.FullName.ToLower()))
            {
                return getCheckTextBoxValue(_obj);
            }
            else if ("System.Windows.Forms.NumericUpDown".ToLower().Equals(type.FullName.ToLower()))
            {
                return getCheckNumericUpDownValue(_obj);
            }
            else if ("System.Windows.Forms.FontDialog".ToLower().Equals(type.FullName.ToLower()))
            {
                return getFontDialogValue(_obj);
            }
            else if ("System.Windows.Forms.ColorDialog".ToLower().Equals(type.FullName.ToLower()))
            {
                return getColorDialogValue(_obj);
            }
            return "";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string getComboBoxValue(object _obj)
        {
            ComboBox b = (ComboBox)_obj;
            // Text is the displayed text, whether it was typed or selected from the list.
            return b.Text;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void setComboBoxValue(object _obj, object _val)
        {

            ComboBox b = (ComboBox)_obj;
            // A null value leaves the current text unchanged; setCheckTextBoxValue behaves the
            // same way.
            if (_val != null)
            {
                b.Text = _val.ToString();
            }

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string getCheckBoxValue(object _obj)
        {
            CheckBox b = (CheckBox)_obj;
            // Produces "true" or "false", the lowercase form of the bool.
            return (b.Checked + "").ToLower();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void setCheckBoxValue(object _obj, object _val)
        {
            CheckBox b = (CheckBox)_obj;
            try
            {
                // Convert.ToBoolean accepts a bool or a string such as "true", and null converts
                // to false; an unconvertible value is logged and the box keeps its state.
                Boolean bln = Convert.ToBoolean(_val);
                b.Checked = bln;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message + "\r\n" + e.StackTrace);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string getCheckTextBoxValue(object _obj)
        {
            TextBox b = (TextBox)_obj;
            return b.Text;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void setCheckTextBoxValue(object _obj, object _val)
        {
            TextBox b = (TextBox)_obj;
            if (_val != null)
            {
                b.Text = _val.ToString();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string getCheckNumericUpDownValue(object _obj)
        {
            NumericUpDown b = (NumericUpDown)_obj;
            // Casting the decimal to int drops any fractional part, so 3.7 is returned as "3".
            return ((int)b.Value) + "";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void setCheckNumericUpDownValue(object _obj, object _val)
        {
            NumericUpDown b = (NumericUpDown)_obj;
            try
            {
                int i = Convert.ToInt32(_val);
                // Clamping into the Minimum..Maximum range keeps the Value setter from throwing on
                // out-of-range input: 150 with a Maximum of 100 sets 100.
                i = Math.Max(i, (int)b.Minimum);
                i = Math.Min(i, (int)b.Maximum);
                b.Value = i;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message + "\r\n" + e.StackTrace);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string getFontDialogValue(object _obj)
        {
            FontDialog b = (FontDialog)_obj;
            try
            {
                System.Drawing.FontConverter fontConvert = new System.Drawing.FontConverter();
                // FontConverter gives the font's text form, which setFontDialogValue parses back
                // with ConvertFromString.
                return fontConvert.ConvertToString(b.Font);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message + "\r\n" + e.StackTrace);
                return "";
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void setFontDialogValue(object _obj, object _val)
        {
            FontDialog b = (FontDialog)_obj;
            try
            {
                System.Drawing.FontConverter fontConvert = new System.Drawing.FontConverter();
                // A null _val throws inside the try and is logged, leaving the font unchanged.
                b.Font = fontConvert.ConvertFromString(_val.ToString()) as System.Drawing.Font;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message + "\r\n" + e.StackTrace);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string getColorDialogValue(object _obj)
        {
            ColorDialog b = (ColorDialog)_obj;
            try
            {
                // ToArgb as eight hex digits puts alpha first, and Substring(2) removes it: opaque
                // red is "FFFF0000", then "FF0000".
                string argb = b.Color.ToArgb().ToString("X8");
                return argb.Substring(2);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message + "\r\n" + e.StackTrace);
                return "";

            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void setColorDialogValue(object _obj, object _val)
        {
            ColorDialog b = (ColorDialog)_obj;
            try
            {
                // The leading "#" turns the six digits from getColorDialogValue back into HTML
                // form, so "FF0000" is read as red; values that fail to parse are ignored.
                b.Color = System.Drawing.ColorTranslator.FromHtml("#" + _val.ToString());
            }
            catch (Exception)
            {
            }
        }
    }
}
