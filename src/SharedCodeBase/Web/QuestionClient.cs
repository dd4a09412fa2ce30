// Web client of the question categories and of questions the players propose.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SharedCodeBase.Model;

namespace SharedCodeBase.Web
{
	public class QuestionClient
	{
		public static async Task<List<Category>> getCategories ()
		{
			// No form fields are sent; the categories come back under the response's "categories"
			// key, which createListFromInfo turns into Category objects.
			var resp = await BaseClient.Instance.postAuthed ("ws/question/categories", null);
			return Category.createListFromInfo (resp ["categories"]);
		}

		public static async Task submitQuestion (string categoryId, string question, string correct, string wrong1, string wrong2)
		{
			// Server field names for the question text, its one correct answer and two wrong ones,
			// all sent as strings.
			var args = new Dictionary<string, string> {
				{ "category_id", categoryId }, { "question", question }, { "correct", correct }, { "wrong1", wrong1 }, { "wrong2", wrong2 }
			};
			await BaseClient.Instance.postAuthed ("ws/question/submit", args);
		}
	}
}
