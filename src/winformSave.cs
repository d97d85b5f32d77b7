/*
 * Copies values between the public fields of a form-like object and JSON text through reflection,
 * in two schemes. The untyped scheme writes every public field as a name/val pair with val held as
 * a string, and reads such an array back into the fields. The typed scheme writes only fields
 * whose names match a property of T, and restores fields from a T read from a file or passed in.
 * Field and property names are compared ignoring case. Turning a field into text and applying a
 * value back to it is left to the getValue and setValue of winformCheck.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Reflection;

using Newtonsoft.Json;

namespace dranovex
{
	/// <summary>
	/// 快速保存和设置控件值
	/// </summary>
	public class winformSave : winformCheck
	{
		#region 保存

		/// <summary>
		/// 备份所有控件数据
		/// </summary>
		public bool AllparseJsonSave(object _obj, string _filepath)
		{
			// Errors from building or writing the JSON are printed to the console and not thrown;
			// the result is false when nothing was saved.
			try
			{
				string _json = AllparseJson(_obj);
				return file_tool.write_file(_filepath, _json);
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.Message + "\r\n" + ex.StackTrace);
				return false;
			}
		}

		/// <summary>
		/// 备份所有控件数据
		/// </summary>
		public string AllparseJson(object _obj)
		{
			// A null object yields "{}" rather than an empty array.
			if (_obj == null)
			{
				return "{}";
			}

			StringBuilder sb = new StringBuilder();
			sb.Append("[");

			int COUNT = 0;

			Type type_pls = _obj.GetType();

			// GetFields with no binding flags returns only public fields, so non-public members of
			// the object are not saved.
			FieldInfo[] _fs = type_pls.GetFields();

			for (int i = 0; i < _fs.Length; i++)
			{
				string _name = _fs[i].Name;
				Type _t = _fs[i].FieldType;
				object _val = _fs[i].GetValue(_obj);
				// COUNT puts a comma before every entry after the first; fields a and b give
				// [{"name":"a","val":"1"},{"name":"b","val":"x"}].
				if (COUNT > 0)
				{
					sb.Append(",");
				}
				COUNT++;
				
				// The field name is inserted as it is; the getValue text is written as a JSON string.
				sb.Append("{\"name\":\"" + _name + "\",\"val\":");

				string _s = getValue(_t, _val);
				sb.Append(JsonConvert.SerializeObject(_s) + "}");
			}
			sb.Append("]");
			return sb.ToString();
		}




		#region 内部类
		/// <summary>
		/// Shape of one saved entry; its property names match the keys that AllparseJson writes.
		/// </summary>
		public class winformSaveBean
		{
			public string name { get; set; }
			public string val { get; set; }
		}
		#endregion





		#endregion



		#region 控制

		/// <summary>
		/// 控制所有
		/// </summary>
		public void readAndAlltoControl(object _obj, string _path)
		{
			string json = file_tool.read_file_txt(_path);

			AlltoControl(_obj, json);
		}

		/// <summary>
		/// 控制所有
		/// </summary>
		public void AlltoControl(object _obj, string _json)
		{
			List<winformSaveBean> _list = null;
			try
			{

				// The keys are renamed to capitalized forms; Json.NET's default property matching
				// ignores case, so they still bind to name and val.
				_json = _json.Replace("\"name\":", "\"Name\":");
				_json = _json.Replace("\"val\":", "\"Val\":");

				_list = JsonConvert.DeserializeObject<List<winformSaveBean>>(_json);
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.Message + "\r\n" + ex.StackTrace);
				return;
			}
			// JSON text "null" deserializes to null, which ends the call with no field changed.
			if (_list == null)
			{
				return;
			}

			Type type_pls = _obj.GetType();

			FieldInfo[] _fs = type_pls.GetFields();

			for (int i = 0; i < _fs.Length; i++)
			{
				string _name = _fs[i].Name;
				Type _t = _fs[i].FieldType;
				object _val = _fs[i].GetValue(_obj);

				// The list is scanned in order and the first entry whose name matches the field
				// ignoring case is applied; a field with no entry keeps its current value.
				for (int j = 0; j < _list.Count; j++)
				{
					if (_list[j].name.ToLower().Equals(_name.ToLower()))
					{
						setValue(_t, _val, _list[j].val);
						break;
					}
				}
			}
		}

		#endregion



		#region 使用指定实体解析

		/// <summary>
		/// 转换json
		/// </summary>
		/// <typeparam name="T">实体类型</typeparam>
		/// <param name="_obj">页面所有控件</param>
		public string parse<T>(object _obj)
		{
			if (_obj == null)
			{
				return "{}";
			}

			StringBuilder sb = new StringBuilder();
			sb.Append("[");

			int COUNT = 0;

			Type type_pls = _obj.GetType();

			PropertyInfo[] pls_T = typeof(T).GetProperties();

			FieldInfo[] _fs = type_pls.GetFields();

			for (int i = 0; i < _fs.Length; i++)
			{
				string _name = _fs[i].Name;
				Type _t = _fs[i].FieldType;
				object _val = _fs[i].GetValue(_obj);

				for (int j = 0; j < pls_T.Length; j++)
				{
					// Only fields that share a name with a property of T are written, so T acts as
					// a filter over the object's fields.
					if (pls_T[j].Name.ToLower().Equals(_name.ToLower()))
					{
						if(COUNT > 0)
						{
							sb.Append(",");
						}
						COUNT++;

						sb.Append("{\"name\":\"" + _name + "\",\"val\":");

						string _s = getValue(_t, _val);
						// A string property gets the text in quotes, while other types insert
						// getValue's text raw, so an int property with text 5 gives "val":5; types
						// are compared by short name only.
						if (typeof(string).Name.Equals(pls_T[j].PropertyType.Name))
						{
							sb.Append("\"" + _s + "\"");
						}
						else
						{
							sb.Append(_s);
						}
						sb.Append("}");
						break;
					}
				}
			}
			sb.Append("]");
			return sb.ToString();
		}

		/// <summary>
		/// 转换json
		/// </summary>
		/// <typeparam name="T">实体类型</typeparam>
		/// <param name="_obj">页面所有控件</param>
		/// <param name="_filepath">文件保存路径</param>
		public bool parseJsonSave<T>(object _obj, string _filepath)
		{
			try
			{
				string _json = this.parse<T>(_obj);
				return file_tool.write_file(_filepath, _json);
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.Message + "\r\n" + ex.StackTrace);
				return false;
			}
		}

		#endregion



		#region 使用指定实体控制

		/// <summary>
		/// 把文件路径内容 转控件
		/// </summary>
		public void toControl<T>(object _obj, string _path)
		{
			// A null result ends the call with no field changed; for a value-type T this check
			// never passes.
			T t = tools.readConfig<T>(_path);
			if (t == null)
			{
				return;
			}
			toControl<T>(_obj, t);
		}

		/// <summary>
		///  把实体赋予控件
		/// </summary>
		/// <param name="_obj">控件参数 一般是页面所有控件</param>
		public void toControl<T>(object _obj, T _t)
		{
			Type type_pls = _obj.GetType();

			PropertyInfo[] pls_T = typeof(T).GetProperties();

			FieldInfo[] _fs = type_pls.GetFields();

			for (int i = 0; i < _fs.Length; i++)
			{
				string _name = _fs[i].Name;
				Type _t2 = _fs[i].FieldType;
				object _val = _fs[i].GetValue(_obj);

				for (int j = 0; j < pls_T.Length; j++)
				{
					if (pls_T[j].Name.ToLower().Equals(_name.ToLower()))
					{
						// The property value is passed as an object, and setValue decides how it
						// is applied to the field of type _t2.
						object _tVal = pls_T[j].GetValue(_t, null);
						setValue(_t2, _val, _tVal);
						break;
					}
				}
			}
		}


		#endregion




		#region 基本值

		/// <summary>
		/// Both methods pass straight to winformCheck; a subclass can override them to change how
		/// fields are read and written.
		/// </summary>
		public override void setValue(Type type, object _obj, object _val)
		{
			base.setValue(type, _obj, _val);
		}

		public override string getValue(Type type, object _obj)
		{
			return base.getValue(type, _obj);
		}

		#endregion


	}
}
